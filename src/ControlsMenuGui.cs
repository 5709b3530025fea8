/*
 * Runs a three-step controls screen from a loaded prefab: the user picks player 1 to 4, then
 * keyboard or controller, then watches a learning pass. create instantiates the prefab and stores
 * the close callback. Awake gives every label a ControlsGuiLabel so the learning callback can make
 * one blink. EvilInput.Self.autoLearn reports each key it asks for, and the menu turns that key's
 * description into a catalog prompt shown on the matching label. Its second callback clears the
 * blink and reruns Start. Escape, or Fire2 from a controller player, closes the menu through
 * onBack.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class ControlsMenuGui : MonoBehaviour
{
	public static ControlsMenuGui create(ControlsMenuGui.OnClose onClose)
	{
		// Instantiates the prefab and returns its menu component, with onClose stored for onBack
		// to call.
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("GuiPrefabs/ControlsMenu"));
		ControlsMenuGui component = gameObject.GetComponent<ControlsMenuGui>();
		component.onClose = onClose;
		return component;
	}

	/// <summary>
	/// Shows only the player-selection panel and wires its buttons. The second learning callback
	/// reruns this to return to the first step.
	/// </summary>
	private void Start()
	{
		this.playerSelectionContainer.gameObject.SetActive(true);
		this.deviceSelectionContainer.gameObject.SetActive(false);
		this.learnContainer.gameObject.SetActive(false);
		// Player buttons are children named 1 to 4, and onPlayerSelection parses that name back
		// into the player number.
		for (int i = 1; i <= 4; i++)
		{
			Transform transform = this.playerSelectionContainer.transform.Find(i.ToString());
			SimpleGameMenuButtonBehaviour component = transform.GetComponent<SimpleGameMenuButtonBehaviour>();
			component.setOnClick(new GameMenuButton.OnClick(this.onPlayerSelection));
		}
		// Both device buttons share one handler, which tells them apart by name.
		SimpleGameMenuButtonBehaviour component2 = this.deviceSelectionContainer.transform.Find("controller").GetComponent<SimpleGameMenuButtonBehaviour>();
		component2.setOnClick(new GameMenuButton.OnClick(this.onDeviceSelection));
		SimpleGameMenuButtonBehaviour component3 = this.deviceSelectionContainer.transform.Find("keyboard").GetComponent<SimpleGameMenuButtonBehaviour>();
		component3.setOnClick(new GameMenuButton.OnClick(this.onDeviceSelection));
		SimpleGameMenuButtonBehaviour component4 = this.playerSelectionContainer.transform.Find("BACK").GetComponent<SimpleGameMenuButtonBehaviour>();
		component4.setOnClick(new GameMenuButton.OnClick(this.onBack));
		SimpleGameMenuButtonBehaviour component5 = this.deviceSelectionContainer.transform.Find("BACK").GetComponent<SimpleGameMenuButtonBehaviour>();
		component5.setOnClick(new GameMenuButton.OnClick(this.onBack));
	}

	/// <summary>
	/// Runs before Start and before any learning callback, so every label already carries the
	/// ControlsGuiLabel that onDeviceSelection looks up.
	/// </summary>
	private void Awake()
	{
		UILabel[] array = this.joyLabels;
		for (int i = 0; i < array.Length; i++)
		{
			array[i].gameObject.AddComponent<ControlsGuiLabel>();
		}
		UILabel[] array2 = this.keyboardLabels;
		for (int j = 0; j < array2.Length; j++)
		{
			array2[j].gameObject.AddComponent<ControlsGuiLabel>();
		}
	}

	private void onPlayerSelection(GameObject button)
	{
		this.player = int.Parse(button.name);
		this.playerSelectionContainer.gameObject.SetActive(false);
		this.deviceSelectionContainer.gameObject.SetActive(true);
	}

	/// <summary>
	/// Label names hold comma-separated input keys, so a label named "Fire1,Jump" matches the key
	/// "Jump". The first match in the chosen device's array is returned; if nothing matches, the
	/// key is logged and null is returned.
	/// </summary>
	private UILabel searchLabel(string key, LearnDevice device)
	{
		UILabel[] array = null;
		if (device == LearnDevice.controller)
		{
			array = this.joyLabels;
		}
		else
		{
			array = this.keyboardLabels;
		}
		foreach (UILabel uilabel in array)
		{
			string[] array3 = uilabel.name.Split(new char[]
			{
				','
			});
			foreach (string text in array3)
			{
				if (text == key)
				{
					return uilabel;
				}
			}
		}
		Debug.LogError(key);
		return null;
	}

	private void Update()
	{
		// Builds input prefixes P1_ to P4_. Escape matches on the first pass whatever the player,
		// and break makes onBack run only once per frame.
		for (int i = 0; i < 4; i++)
		{
			int num = i + 1;
			string text = "P" + num + "_";
			if (Input.GetKeyDown(KeyCode.Escape) || (EvilInput.getPlayerDevice(num) == LearnDevice.controller && EvilInput.GetButtonDown(text + "Fire2")))
			{
				this.onBack(null);
				break;
			}
		}
	}

	private void onDeviceSelection(GameObject button)
	{
		// Both learning callbacks capture lastLabel, so each new prompt can stop the previous
		// label from blinking.
		UILabel lastLabel = null;
		this.deviceSelectionContainer.gameObject.SetActive(false);
		this.learnContainer.gameObject.SetActive(true);
		if (button.name == "keyboard")
		{
			this.device = LearnDevice.keyboard;
			this.learnContainerKeyboard.gameObject.SetActive(true);
			this.learnContainerJoy.gameObject.SetActive(false);
			// Only a keyboard choice sets the player's input device here, before learning starts.
			EvilInput.Self.setPlayerInput(this.player, LearnDevice.keyboard, -1, true);
		}
		else
		{
			this.device = LearnDevice.controller;
			this.learnContainerKeyboard.gameObject.SetActive(false);
			this.learnContainerJoy.gameObject.SetActive(true);
		}
		EvilInput.Self.autoLearn(this.player, this.device, delegate(string key, string passDescription)
		{
			// Strips the player prefix up to the first underscore, so "P2_Fire1" becomes "Fire1".
			// If there is no underscore, IndexOf returns -1 and the whole key is kept.
			key = key.Substring(key.IndexOf("_") + 1);
			// Maps the description to a direction word. Vertical keys ask for UP, or DOWN on a
			// negative axis key. Horizontal and ChangeItem keys ask for LEFT, or RIGHT on a
			// negative axis key. Both button kinds become CHOOSE_BUTTON. Anything else is logged
			// and keeps its description unchanged.
			if (passDescription == "CONTROLLER_AXIS")
			{
				// Contains accepts any key naming Vertical or Horizontal, while ChangeItem must
				// match exactly.
				if (key.Contains("Vertical"))
				{
					passDescription = "UP";
				}
				else if (key.Contains("Horizontal"))
				{
					passDescription = "LEFT";
				}
				else if (key == "ChangeItem")
				{
					passDescription = "LEFT";
				}
				else
				{
					Debug.LogError(key + " " + passDescription);
				}
			}
			else if (passDescription == "KEY_POSITIVE_AXIS")
			{
				if (key.Contains("Vertical"))
				{
					passDescription = "UP";
				}
				else if (key.Contains("Horizontal"))
				{
					passDescription = "LEFT";
				}
				else if (key == "ChangeItem")
				{
					passDescription = "LEFT";
				}
				else
				{
					Debug.LogError(key + " " + passDescription);
				}
			}
			else if (passDescription == "KEY_NEGATIVE_AXIS")
			{
				if (key.Contains("Vertical"))
				{
					passDescription = "DOWN";
				}
				else if (key.Contains("Horizontal"))
				{
					passDescription = "RIGHT";
				}
				else if (key == "ChangeItem")
				{
					passDescription = "RIGHT";
				}
				else
				{
					Debug.LogError(key + " " + passDescription);
				}
			}
			else if (passDescription == "CONTROLLER_BUTTON" || passDescription == "KEY_BUTTON")
			{
				passDescription = "CHOOSE_BUTTON";
			}
			else
			{
				Debug.LogError(key + " " + passDescription);
			}
			// Clearing the previous label first keeps only one label blinking at a time.
			if (lastLabel != null)
			{
				lastLabel.GetComponent<ControlsGuiLabel>().blinkText = string.Empty;
			}
			lastLabel = this.searchLabel(key, this.device);
			// Prompt text comes from the catalog under the key CONTROLS_ plus the mapped word,
			// such as CONTROLS_UP.
			lastLabel.GetComponent<ControlsGuiLabel>().blinkText = CatalogManager.Self["CONTROLS_" + passDescription];
		}, delegate()
		{
			if (lastLabel != null)
			{
				lastLabel.GetComponent<ControlsGuiLabel>().blinkText = string.Empty;
			}
			// Rerunning Start hides the learning panel and shows player selection again.
			this.Start();
		});
	}

	/// <summary>
	/// Also serves as a button handler. The button argument is not used, so Update passes null.
	/// </summary>
	public void onBack(GameObject button)
	{
		if (this.onClose != null)
		{
			this.onClose();
		}
		this.destroy();
	}

	public void destroy()
	{
		if (base.gameObject != null)
		{
			// Destroys the whole prefab instance, including every label and its ControlsGuiLabel.
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	/// <summary>
	/// Set only by create and may be null, which onBack checks before calling it.
	/// </summary>
	private ControlsMenuGui.OnClose onClose;

	public UIWidget playerSelectionContainer;

	public UIWidget deviceSelectionContainer;

	public UIWidget learnContainer;

	public UIWidget learnContainerKeyboard;

	public UIWidget learnContainerJoy;

	/// <summary>
	/// Label names list the comma-separated keys that searchLabel matches against.
	/// </summary>
	public UILabel[] joyLabels;

	public UILabel[] keyboardLabels;

	/// <summary>
	/// Player number 1 to 4, parsed from the chosen button's name.
	/// </summary>
	private int player;

	/// <summary>
	/// Chosen in onDeviceSelection. searchLabel uses it to pick the joystick or keyboard label
	/// array.
	/// </summary>
	private LearnDevice device;

	public delegate void OnClose();
}
