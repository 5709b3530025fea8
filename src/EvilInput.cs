using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The legacy input layer (before Rewired): per-player buttons and axes under ids such as
/// "P1_Fire1" or "P2_Vertical", read from UnityEngine.Input through the bindings of
/// InputProfileManager's current profile and the device each player uses. autoLearn asks the
/// player for each binding in turn and learns it from the next key, pad button or pad axis.
/// </summary>
public class EvilInput : MonoBehaviour
{
	const float axisThreshold = 0.5f;
	const int joystickCount = 4;
	const int joystickAxisCount = 10;
	const int joystickButtonCount = 20;

	static EvilInput _self;

	public static EvilInput Self {
		get {
			if (_self == null) {
				_self = new GameObject("EvilInput").AddComponent<EvilInput>();
			}
			return _self;
		}
	}

	List<LearningPassDescriptor> learningPasses;
	int learningIndex;
	int learningPlayer;
	int learningStartFrame;
	Action<string, string> onLearningPass;
	Action onLearningEnded;

	void Awake()
	{
		_self = this;
	}

	static InputProfile profile {
		get { return InputProfileManager.Self.currentProfile; }
	}

	/// <summary>The player number is the digit after "P" in the id.</summary>
	static int playerOf(string id)
	{
		int player;
		if (id.Length > 1 && id[0] == 'P' && int.TryParse(id.Substring(1, 1), out player)) {
			return player;
		}
		return 0;
	}

	public static LearnDevice getPlayerDevice(int player)
	{
		return profile.getDevice(player);
	}

	/// <summary>The keyboard is always there; a controller when Unity reports a pad under its number.</summary>
	public static bool deviceConnected(int player)
	{
		switch (profile.getDevice(player)) {
		case LearnDevice.keyboard:
			return true;
		case LearnDevice.controller:
			int joystick = profile.getJoystick(player);
			string[] names = Input.GetJoystickNames();
			return joystick >= 1 && joystick <= names.Length && !string.IsNullOrEmpty(names[joystick - 1]);
		default:
			return false;
		}
	}

	public static float GetAxis(string id)
	{
		InputEntry entry = profile.getBinding(id);
		if (entry == null) {
			return 0f;
		}
		LearnDevice device = profile.getDevice(playerOf(id));
		if (device == LearnDevice.keyboard && entry.key1 != KeyCode.None) {
			return (Input.GetKey(entry.key1) ? 1f : 0f) - (entry.key2 != KeyCode.None && Input.GetKey(entry.key2) ? 1f : 0f);
		}
		if (device == LearnDevice.none || entry.axisMapping == null) {
			return 0f;
		}
		return mappedValue(entry.axisMapping, false);
	}

	public static bool GetButton(string id)
	{
		return readButton(id, false);
	}

	public static bool GetButtonDown(string id)
	{
		return readButton(id, true);
	}

	static bool readButton(string id, bool down)
	{
		InputEntry entry = profile.getBinding(id);
		if (entry == null) {
			return false;
		}
		LearnDevice device = profile.getDevice(playerOf(id));
		if (device == LearnDevice.keyboard && entry.key1 != KeyCode.None) {
			return down ? Input.GetKeyDown(entry.key1) || (entry.key2 != KeyCode.None && Input.GetKeyDown(entry.key2))
				: Input.GetKey(entry.key1) || (entry.key2 != KeyCode.None && Input.GetKey(entry.key2));
		}
		if (device == LearnDevice.none || entry.axisMapping == null) {
			return false;
		}
		return Mathf.Abs(mappedValue(entry.axisMapping, down)) >= axisThreshold;
	}

	/// <summary>
	/// The value of a mapping: "Joy{n}Button{b}" is 1 while the pad button is held (with down, only
	/// on the frame it goes down); any other name is an axis of Unity's input manager. A trailing
	/// " -" reverses it.
	/// </summary>
	static float mappedValue(string mapping, bool down)
	{
		string[] words = mapping.Split(' ');
		float sign = words.Length > 1 && words[1] == "-" ? -1f : 1f;
		string control = words[0];
		int buttonAt = control.IndexOf("Button");
		int joystick, button;
		if (control.StartsWith("Joy") && buttonAt > 3 && int.TryParse(control.Substring(3, buttonAt - 3), out joystick)
			&& int.TryParse(control.Substring(buttonAt + 6), out button)) {
			KeyCode key = joystickButton(joystick, button);
			return (down ? Input.GetKeyDown(key) : Input.GetKey(key)) ? sign : 0f;
		}
		if (down) {
			// An axis has no "down" frame of its own; it counts while pushed past the threshold.
			return Input.GetAxisRaw(control) * sign;
		}
		return Input.GetAxis(control) * sign;
	}

	static KeyCode joystickButton(int joystick, int button)
	{
		return KeyCode.Joystick1Button0 + (joystick - 1) * joystickButtonCount + button;
	}

	/// <summary>
	/// Puts the player on a device (joystick is the 1-based pad number, -1 for none). With
	/// exclusive, any other player on the same keyboard or pad is taken off it.
	/// </summary>
	public void setPlayerInput(int player, LearnDevice device, int joystick, bool exclusive)
	{
		if (exclusive && device != LearnDevice.none) {
			for (int other = 1; other <= InputProfile.playerCount; other++) {
				if (other != player && profile.getDevice(other) == device && (device == LearnDevice.keyboard || profile.getJoystick(other) == joystick)) {
					profile.setDevice(other, LearnDevice.none, -1);
				}
			}
		}
		profile.setDevice(player, device, joystick);
	}

	/// <summary>
	/// Learns all the bindings of the player on the device, one step a time: onPass gets the
	/// binding id and the step's description when the step starts, onEnded runs after the last
	/// step, and the profile is then saved. Learning on a controller puts the player on the pad
	/// whose button or axis answers the first step. Escape stops the learning: the steps done so
	/// far stay in the profile, which is not saved, and onEnded is not called.
	/// </summary>
	public void autoLearn(int player, LearnDevice device, Action<string, string> onPass, Action onEnded)
	{
		learningPasses = new List<LearningPassDescriptor>();
		foreach (string id in profile.playerBindings(player)) {
			InputType type = profile.getBinding(id).type;
			if (device == LearnDevice.keyboard) {
				if (type == InputType.Button) {
					learningPasses.Add(new LearningPassDescriptor(id, LearningPass.learnKey, "KEY_BUTTON", true, learnKey));
				} else {
					learningPasses.Add(new LearningPassDescriptor(id, LearningPass.learnKey, "KEY_POSITIVE_AXIS", true, learnKey));
					learningPasses.Add(new LearningPassDescriptor(id, LearningPass.learnKey, "KEY_NEGATIVE_AXIS", false, learnKey));
				}
			} else if (type == InputType.Button) {
				learningPasses.Add(new LearningPassDescriptor(id, LearningPass.learnControllerButton, "CONTROLLER_BUTTON", true, learnControllerButton));
			} else {
				learningPasses.Add(new LearningPassDescriptor(id, LearningPass.learnAxis, "CONTROLLER_AXIS", true, learnAxis));
			}
		}
		learningPlayer = player;
		learningIndex = 0;
		onLearningPass = onPass;
		onLearningEnded = onEnded;
		// The key or click that started the learning is not taken as the first binding.
		learningStartFrame = Time.frameCount;
		startPass();
	}

	void startPass()
	{
		if (learningIndex < learningPasses.Count) {
			LearningPassDescriptor pass = learningPasses[learningIndex];
			if (onLearningPass != null) {
				onLearningPass(pass.id, pass.description);
			}
			return;
		}
		learningPasses = null;
		InputProfileManager.Self.save();
		if (onLearningEnded != null) {
			onLearningEnded();
		}
	}

	void Update()
	{
		if (learningPasses == null || Time.frameCount == learningStartFrame) {
			return;
		}
		if (Input.GetKeyDown(KeyCode.Escape)) {
			learningPasses = null;
			return;
		}
		LearningPassDescriptor pass = learningPasses[learningIndex];
		if (pass.learn(pass, profile.getBinding(pass.id))) {
			learningIndex++;
			startPass();
		}
	}

	bool learnKey(LearningPassDescriptor pass, InputEntry binding)
	{
		foreach (KeyCode key in Enum.GetValues(typeof(KeyCode))) {
			if (key != KeyCode.None && key < KeyCode.Mouse0 && Input.GetKeyDown(key)) {
				if (pass.positive) {
					binding.key1 = key;
					binding.key2 = KeyCode.None;
				} else {
					binding.key2 = key;
				}
				return true;
			}
		}
		return false;
	}

	bool learnControllerButton(LearningPassDescriptor pass, InputEntry binding)
	{
		for (int joystick = 1; joystick <= joystickCount; joystick++) {
			if (!learnsFrom(joystick)) {
				continue;
			}
			for (int button = 0; button < joystickButtonCount; button++) {
				if (Input.GetKeyDown(joystickButton(joystick, button))) {
					binding.axisMapping = "Joy" + joystick + "Button" + button;
					takePad(joystick);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>The pushed direction becomes +1 (reversed with " -" when the axis gave a negative value).</summary>
	bool learnAxis(LearningPassDescriptor pass, InputEntry binding)
	{
		for (int joystick = 1; joystick <= joystickCount; joystick++) {
			if (!learnsFrom(joystick)) {
				continue;
			}
			for (int axis = 1; axis <= joystickAxisCount; axis++) {
				string control = "Joy" + joystick + "Axis" + axis;
				float value = Input.GetAxisRaw(control);
				if (Mathf.Abs(value) >= axisThreshold) {
					binding.axisMapping = value > 0f ? control : control + " -";
					takePad(joystick);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>Once the first step has picked a pad, the later steps only listen to that pad.</summary>
	bool learnsFrom(int joystick)
	{
		return learningIndex == 0 || profile.getJoystick(learningPlayer) == joystick;
	}

	void takePad(int joystick)
	{
		if (learningIndex == 0) {
			setPlayerInput(learningPlayer, LearnDevice.controller, joystick, true);
		}
	}
}
