using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The bindings of the legacy input layer (EvilInput) for players 1 to 4, under ids such as
/// "P1_Vertical", with the device each player uses.
/// </summary>
public class InputProfile
{
	public const int playerCount = 4;

	/// <summary>The actions every player has, with their kind; ids are "P{n}_" + action.</summary>
	public static readonly string[] actions = { "Vertical", "Horizontal", "ChangeItem", "Fire1", "Fire2", "Inventory" };
	static readonly InputType[] actionTypes = { InputType.Axis, InputType.Axis, InputType.Axis, InputType.Button, InputType.Button, InputType.Button };
	// Controller defaults; a pad's vertical axis gives -1 when pushed up, so it is read reversed.
	static readonly string[] padControls = { "Axis2 -", "Axis1", "Axis4", "Button0", "Button1", "Button3" };

	readonly Dictionary<string, InputEntry> bindings = new Dictionary<string, InputEntry>();
	readonly LearnDevice[] devices = new LearnDevice[playerCount];
	readonly int[] joysticks = new int[playerCount];

	/// <summary>
	/// Player 1 on the keyboard (WASD, Q/E, Space, Left Shift, I), players 2 to 4 on the
	/// controllers 1 to 3; every player also has the controller binding of their pad.
	/// </summary>
	public InputProfile()
	{
		for (int p = 1; p <= playerCount; p++) {
			int joystick = p == 1 ? 1 : p - 1;
			for (int a = 0; a < actions.Length; a++) {
				InputEntry entry = new InputEntry(actionTypes[a]);
				entry.axisMapping = "Joy" + joystick + padControls[a];
				bindings["P" + p + "_" + actions[a]] = entry;
			}
			devices[p - 1] = p == 1 ? LearnDevice.keyboard : LearnDevice.controller;
			joysticks[p - 1] = p == 1 ? -1 : joystick;
		}
		setKeys("P1_Vertical", KeyCode.W, KeyCode.S);
		setKeys("P1_Horizontal", KeyCode.D, KeyCode.A);
		setKeys("P1_ChangeItem", KeyCode.E, KeyCode.Q);
		setKeys("P1_Fire1", KeyCode.Space, KeyCode.None);
		setKeys("P1_Fire2", KeyCode.LeftShift, KeyCode.None);
		setKeys("P1_Inventory", KeyCode.I, KeyCode.None);
	}

	void setKeys(string id, KeyCode key1, KeyCode key2)
	{
		bindings[id].key1 = key1;
		bindings[id].key2 = key2;
	}

	public void foreachBinding(keyEnumerationDelegate callback)
	{
		foreach (KeyValuePair<string, InputEntry> pair in bindings) {
			callback(pair.Key, pair.Value);
		}
	}

	public InputEntry getBinding(string id)
	{
		InputEntry entry;
		bindings.TryGetValue(id, out entry);
		return entry;
	}

	/// <summary>The ids of one player's bindings, in the order they are learned.</summary>
	public List<string> playerBindings(int player)
	{
		List<string> ids = new List<string>();
		foreach (string action in actions) {
			ids.Add("P" + player + "_" + action);
		}
		return ids;
	}

	public LearnDevice getDevice(int player)
	{
		return player >= 1 && player <= playerCount ? devices[player - 1] : LearnDevice.none;
	}

	/// <summary>The 1-based controller number of the player, or -1 when they have none.</summary>
	public int getJoystick(int player)
	{
		return player >= 1 && player <= playerCount ? joysticks[player - 1] : -1;
	}

	public void setDevice(int player, LearnDevice device, int joystick)
	{
		devices[player - 1] = device;
		joysticks[player - 1] = joystick;
	}

	/// <summary>One line per player ("P1|device|joystick"), then one per binding ("id|key1|key2|axisMapping").</summary>
	public string serialize()
	{
		StringBuilder text = new StringBuilder();
		for (int p = 1; p <= playerCount; p++) {
			text.Append("P" + p + "|" + devices[p - 1] + "|" + joysticks[p - 1] + "\n");
		}
		foreach (KeyValuePair<string, InputEntry> pair in bindings) {
			text.Append(pair.Key + "|" + pair.Value.key1 + "|" + pair.Value.key2 + "|" + pair.Value.axisMapping + "\n");
		}
		return text.ToString();
	}

	/// <summary>Reads what serialize wrote over the defaults; lines it cannot read are skipped.</summary>
	public void deserialize(string text)
	{
		foreach (string line in text.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)) {
			string[] fields = line.Split('|');
			try {
				if (fields.Length == 3) {
					int player = int.Parse(fields[0].Substring(1));
					setDevice(player, (LearnDevice)Enum.Parse(typeof(LearnDevice), fields[1]), int.Parse(fields[2]));
				} else if (fields.Length == 4 && bindings.ContainsKey(fields[0])) {
					InputEntry entry = bindings[fields[0]];
					entry.key1 = (KeyCode)Enum.Parse(typeof(KeyCode), fields[1]);
					entry.key2 = (KeyCode)Enum.Parse(typeof(KeyCode), fields[2]);
					entry.axisMapping = fields[3].Length > 0 ? fields[3] : null;
				}
			} catch (Exception) {
				Debug.LogWarning("InputProfile: skipped line " + line);
			}
		}
	}
}

/// <summary>
/// Keeps the input profile in use, loaded from and saved to the PlayerPrefs key "InputProfile".
/// </summary>
public class InputProfileManager
{
	const string prefsKey = "InputProfile";

	static InputProfileManager _self;

	public static InputProfileManager Self {
		get {
			if (_self == null) {
				_self = new InputProfileManager();
			}
			return _self;
		}
	}

	public InputProfile currentProfile;

	InputProfileManager()
	{
		currentProfile = new InputProfile();
		if (PlayerPrefs.HasKey(prefsKey)) {
			currentProfile.deserialize(PlayerPrefs.GetString(prefsKey));
		}
	}

	public void save()
	{
		PlayerPrefs.SetString(prefsKey, currentProfile.serialize());
		PlayerPrefs.Save();
	}
}
