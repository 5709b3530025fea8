/*
 * Builds and drives a controls menu that shows controller button labels and lets keyboard bindings
 * be rebound through Rewired. create instantiates the prefab and wires its buttons, then Start
 * opens either the device choice or, when an owning player is given, that player's keyboard or
 * controller page. On the keyboard page a click stores a pending choice, Update polls for the next
 * key, and assignKeyboardKeyToAction writes it into every player's keyboard map, swapping keys
 * when one is already taken. The static helpers turn current keyboard, mouse or joystick bindings
 * into tagged label strings. onBack unwinds one level at a time, saves the Rewired data and
 * finally calls onClose and destroys the object.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Rewired;

public class ControlsMenuGuiRewired : MonoBehaviour
{
	/// <summary>
	/// Hardware type GUIDs for joystick models, stored as strings so they can be compared with
	/// Joystick.hardwareTypeGuid.ToString(). getCurrentJoystickPrefix and onControllerSelection
	/// compare against identical string literals rather than these constants, so editing a value
	/// here does not change those checks.
	/// </summary>
	public const string Contr_PS4_Dshock4 = "cd9718bf-a87a-44bc-8716-60a0def28a9f";

	public const string Contr_PS4_Dshock3 = "71dfe6c8-9e81-428f-a58e-c7e664b7fbed";

	public const string Contr_PS4_Dshock2 = "c3ad3cad-c7cf-4ca8-8c2e-e3df8d9960bb";

	public const string Contr_Switch_Joycon_L = "3eb01142-da0e-4a86-8ae8-a15c2b1f2a04";

	public const string Contr_Switch_Joycon_R = "605dc720-1b38-473d-a459-67d5857aa6ea";

	public const string Contr_Switch_Joycon_Dual = "521b808c-0248-4526-bc10-f1d16ee76bf1";

	public const string Contr_Switch_Joycon_Handheld = "1fbdd13b-0795-4173-8a95-a2a75de9d204";

	public const string Contr_Switch_Pro = "7bf3154b-9db8-4d52-950f-cd0eed8a5819";

	public const string Contr_XboxOne = "19002688-7406-4f4a-8340-8d25335406c8";

	public const string Contr_Xbox360 = "d74a350e-fe8b-4e9e-bbcd-efff16d34115";

	/// <summary>
	/// Prefixes that getControllerKeyStringForAction puts in front of a joystick element name, so
	/// an element N on an Xbox pad is shown as "XBOX_N" inside the label tags.
	/// </summary>
	public const string Ps4Prefix = "PS4_";

	public const string XboxPrefix = "XBOX_";

	public const string SwitchPrefix = "SWITCH_";

	public const string GenericControllerPrefix = "CONT_";

	/// <summary>
	/// onControllerSelection shows this container and hides the Switch mono and PS Vita containers.
	/// </summary>
	public GameObject standardControlsContainer;

	public GameObject switchMonoControlsContainer;

	public GameObject psVitaControlsContainer;

	public Texture2D ps4Texture;

	public Texture2D ps4JapaneseLayoutTexture;

	public Texture2D ps4vitaRemoteTexture;

	public Texture2D xboxTexture;

	public Texture2D switchSplitRightTexture;

	public Texture2D switchSplitLeftTexture;

	public Texture2D switchWholeTexture;

	public Texture2D switchProTexture;

	public Texture2D switchHandHeld;

	/// <summary>
	/// Receives ps4Texture or xboxTexture in onControllerSelection, depending on which joysticks
	/// are connected.
	/// </summary>
	public UITexture controllerTexture;

	public ControllerLayoutSelectionGui controllerLayoutSelectionGui;

	public KeyboardLayoutSelectionGui keyboardLayoutSelectionGui;

	public SimpleGameMenuButtonBehaviour keyboardButton;

	public SimpleGameMenuButtonBehaviour controllerButton;

	public SimpleGameMenuButtonBehaviour backButton;

	public UILabel keyboardButtonLabel;

	public UILabel controllerButtonLabel;

	/// <summary>
	/// Null when the menu is opened without a player. In that case Update reads the system player,
	/// the joystick check covers every connected joystick, layouts come from GamePlayManager's
	/// default, and back returns to device selection instead of closing.
	/// </summary>
	private GamePlayManager.PlayerEntity ownerPlayerEntity;

	/// <summary>
	/// Called by onBack just before the menu destroys itself.
	/// </summary>
	private ControlsMenuGuiRewired.OnClose onClose;

	public UIWidget deviceSelectionContainer;

	public UIWidget keysSelectionContainer;

	public UIWidget learnContainerKeyboard;

	public UIWidget learnContainerJoy;

	/// <summary>
	/// Non-null only while a keyboard rebind is waiting for a key press. Update polls the keyboard
	/// while it is set, and onBack clears it before doing anything else.
	/// </summary>
	private ControlsMenuGuiRewired.ActiveKeyCodeChoice activeKeyCodeChoice;

	/// <summary>
	/// Makes the twelve click handlers in onKeyboardSelection register only once, even if the
	/// keyboard page is opened again.
	/// </summary>
	private bool setuppedKeyboard;

	/// <summary>
	/// The keys grid and the menu row share focus. Only one of them is enabled at a time, and the
	/// out-of-bound delegates set in Start hand focus between them.
	/// </summary>
	public UISelectButtonWithKeys keyboardLayoutKeysSelector;

	public UISelectButtonWithKeys keyboardLayoutMenuSelector;

	public UISelectButtonWithKeys controllerLayoutMenuSelector;

	/// <summary>
	/// Filled from the text catalog by setLabelsForControllerLayout each time shownControllerLayout
	/// is assigned.
	/// </summary>
	[Space(10f)]
	public UILabel leftTriggerLabel;

	[Space(10f)]
	public UILabel rightTriggerLabel;

	[Space(10f)]
	public UILabel leftButtonLabel;

	[Space(10f)]
	public UILabel rightButtonLabel;

	[Space(10f)]
	public UILabel LeftStickLabel;

	[Space(10f)]
	public UILabel dPadLabel;

	[Space(10f)]
	public UILabel rightStickLabel;

	[Space(10f)]
	public UILabel rightStickButtonLabel;

	[Space(10f)]
	public UILabel startButtonLabel;

	[Space(10f)]
	public UILabel bottomButtonLabel;

	[Space(10f)]
	public UILabel topButtonLabel;

	/// <summary>
	/// Each keyboard label shows the current KeyCode name and doubles as a button. Its row in
	/// keyboardLayoutKeysSelector is the second argument passed to startChoosingButton.
	/// </summary>
	[Space(10f)]
	public UILabel moveUpKeyLabel;

	public UILabel moveDownKeyLabel;

	public UILabel moveRightKeyLabel;

	public UILabel moveLeftKeyLabel;

	public UILabel specialAbilityKeyLabel;

	public UILabel openInventoryKeyLabel;

	public UILabel openMapKeyLabel;

	public UILabel openBeliefsKeyLabel;

	public UILabel utilityKeyLabel;

	public UILabel panicButtonKeyLabel;

	public UILabel quickSlotLeftKeyLabel;

	public UILabel quickSlotRightKeyLabel;

	private string _shownControllerLayout;

	/// <summary>
	/// Maps a joystick to a label prefix by its hardware GUID string. The Dshock4 and Dshock2 GUIDs
	/// skip the switch and fall through to "PS4_". The Dshock3 GUID also gives "PS4_" through the
	/// switch. The five Switch GUIDs give "SWITCH_", the two Xbox GUIDs give "XBOX_", and any other
	/// GUID gives "CONT_".
	/// </summary>
	public static string getCurrentJoystickPrefix(Joystick joystick)
	{
		string text = joystick.hardwareTypeGuid.ToString();
		if (text != "cd9718bf-a87a-44bc-8716-60a0def28a9f")
		{
			if (text != "c3ad3cad-c7cf-4ca8-8c2e-e3df8d9960bb")
			{
				switch (text)
				{
				case "71dfe6c8-9e81-428f-a58e-c7e664b7fbed":
					return "PS4_";
				case "3eb01142-da0e-4a86-8ae8-a15c2b1f2a04":
					return "SWITCH_";
				case "605dc720-1b38-473d-a459-67d5857aa6ea":
					return "SWITCH_";
				case "521b808c-0248-4526-bc10-f1d16ee76bf1":
					return "SWITCH_";
				case "1fbdd13b-0795-4173-8a95-a2a75de9d204":
					return "SWITCH_";
				case "7bf3154b-9db8-4d52-950f-cd0eed8a5819":
					return "SWITCH_";
				case "19002688-7406-4f4a-8340-8d25335406c8":
					return "XBOX_";
				case "d74a350e-fe8b-4e9e-bbcd-efff16d34115":
					return "XBOX_";
				default:
					return "CONT_";
				}
			}
		}
		else if (ControlsMenuGuiRewired.isPSVitaRemotePlay(joystick))
		{
			return "PS4_";
		}
		return "PS4_";
	}

	/// <summary>
	/// Loads and instantiates the ControlsMenuRewired prefab and sets onClose and the owner before
	/// returning. Unity runs Start later, not during Instantiate, so Start already sees
	/// ownerPlayerEntity when it decides which page to open.
	/// </summary>
	public static ControlsMenuGuiRewired create(OnClose onClose, GamePlayManager.PlayerEntity ownerPlayerEntity = null)
	{
		ControlsMenuGuiRewired component = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("GuiPrefabs/ControlsMenuRewired"))).GetComponent<ControlsMenuGuiRewired>();
		component.onClose = onClose;
		component.ownerPlayerEntity = ownerPlayerEntity;
		// The lambdas capture the local component, so each button calls into this instance's
		// handlers.
		component.backButton.setOnClick(delegate(GameObject sender)
		{
			component.onBack();
		});
		component.controllerButtonLabel.text = CatalogManager.Self["CONTROLLER_noun"];
		component.keyboardButtonLabel.text = CatalogManager.Self["KEYBOARD"];
		component.keyboardButton.setOnClick(delegate(GameObject sender)
		{
			component.onKeyboardSelection();
		});
		component.controllerButton.setOnClick(delegate(GameObject sender)
		{
			component.onControllerSelection();
		});
		return component;
	}

	/// <summary>
	/// With no owner, the user first picks a device. With an owner, the page matching that player's
	/// controllerType opens directly, and any type other than Keyboard is treated as a controller.
	/// </summary>
	private void Start()
	{
		if (this.ownerPlayerEntity == null)
		{
			this.deviceSelectionContainer.gameObject.SetActive(true);
			this.keysSelectionContainer.gameObject.SetActive(false);
		}
		else if (this.ownerPlayerEntity.controllerType == ControllerType.Keyboard)
		{
			this.onKeyboardSelection();
		}
		else
		{
			this.onControllerSelection();
		}
		// Moving up past the top of the menu row gives focus to the keys grid, and moving down
		// past the bottom of the grid gives it back to the menu row.
		this.keyboardLayoutMenuSelector.outOfBoundTop = delegate(UISelectButtonWithKeys selector)
		{
			this.keyboardLayoutKeysSelector.enableSelector(true);
			this.keyboardLayoutMenuSelector.disableSelector(false, false);
		};
		this.keyboardLayoutKeysSelector.outOfBoundBottom = delegate(UISelectButtonWithKeys selector)
		{
			this.keyboardLayoutKeysSelector.disableSelector(false, false);
			this.keyboardLayoutMenuSelector.enableSelector(true);
		};
	}

	/// <summary>
	/// Highlights the clicked grid cell and disables both selectors so that navigation cannot move
	/// focus while the next key press is awaited. The label then shows the catalog's Press_Button
	/// text in colour tags until stopChoosingButton rewrites it.
	/// </summary>
	private void startChoosingButton(int positionX, int positionY, UILabel activeLabel, string action, Pole axisPole = Pole.Positive)
	{
		this.keyboardLayoutKeysSelector.select(positionX, positionY, false, true);
		this.keyboardLayoutKeysSelector.disableSelector(true, true);
		this.keyboardLayoutMenuSelector.disableSelector(true, false);
		this.activeKeyCodeChoice = new ControlsMenuGuiRewired.ActiveKeyCodeChoice
		{
			choosingButtonLabel = activeLabel,
			choosingAction = action,
			choosingAxisPole = axisPole
		};
		this.activeKeyCodeChoice.choosingButtonLabel.text = "[DAA520]" + CatalogManager.Self["Press_Button"] + "[-]";
	}

	/// <summary>
	/// Clearing activeKeyCodeChoice returns Update to normal Cancel handling. Refreshing the labels
	/// replaces the "press a button" prompt with the bound key names.
	/// </summary>
	private void stopChoosingButton()
	{
		this.activeKeyCodeChoice = null;
		this.keyboardLayoutKeysSelector.enableSelector(false);
		this.keyboardLayoutMenuSelector.reEnableMouse();
		this.setLabelsForKeyboardLayout();
	}

	public void onKeyboardSelection()
	{
		if (!this.setuppedKeyboard)
		{
			this.setuppedKeyboard = true;
			// Up and down bind opposite poles of Move Vertical, and right and left bind the
			// positive and negative poles of Move Horizontal. The other actions use only the
			// positive pole.
			this.moveUpKeyLabel.GetComponent<SimpleGameMenuButtonBehaviour>().setOnClick(delegate(GameObject sender)
			{
				this.startChoosingButton(0, 0, this.moveUpKeyLabel, "Move Vertical", Pole.Positive);
			});
			this.moveDownKeyLabel.GetComponent<SimpleGameMenuButtonBehaviour>().setOnClick(delegate(GameObject sender)
			{
				this.startChoosingButton(0, 1, this.moveDownKeyLabel, "Move Vertical", Pole.Negative);
			});
			this.moveRightKeyLabel.GetComponent<SimpleGameMenuButtonBehaviour>().setOnClick(delegate(GameObject sender)
			{
				this.startChoosingButton(0, 2, this.moveRightKeyLabel, "Move Horizontal", Pole.Positive);
			});
			this.moveLeftKeyLabel.GetComponent<SimpleGameMenuButtonBehaviour>().setOnClick(delegate(GameObject sender)
			{
				this.startChoosingButton(0, 3, this.moveLeftKeyLabel, "Move Horizontal", Pole.Negative);
			});
			this.specialAbilityKeyLabel.GetComponent<SimpleGameMenuButtonBehaviour>().setOnClick(delegate(GameObject sender)
			{
				this.startChoosingButton(0, 4, this.specialAbilityKeyLabel, "Special Ability", Pole.Positive);
			});
			this.openInventoryKeyLabel.GetComponent<SimpleGameMenuButtonBehaviour>().setOnClick(delegate(GameObject sender)
			{
				this.startChoosingButton(0, 5, this.openInventoryKeyLabel, "Open Inventory", Pole.Positive);
			});
			this.openMapKeyLabel.GetComponent<SimpleGameMenuButtonBehaviour>().setOnClick(delegate(GameObject sender)
			{
				this.startChoosingButton(0, 6, this.openMapKeyLabel, "Open Map", Pole.Positive);
			});
			this.openBeliefsKeyLabel.GetComponent<SimpleGameMenuButtonBehaviour>().setOnClick(delegate(GameObject sender)
			{
				this.startChoosingButton(0, 7, this.openBeliefsKeyLabel, "Open Beliefs", Pole.Positive);
			});
			this.utilityKeyLabel.GetComponent<SimpleGameMenuButtonBehaviour>().setOnClick(delegate(GameObject sender)
			{
				this.startChoosingButton(0, 8, this.utilityKeyLabel, "Utility", Pole.Positive);
			});
			this.panicButtonKeyLabel.GetComponent<SimpleGameMenuButtonBehaviour>().setOnClick(delegate(GameObject sender)
			{
				this.startChoosingButton(0, 9, this.panicButtonKeyLabel, "Panic", Pole.Positive);
			});
			this.quickSlotLeftKeyLabel.GetComponent<SimpleGameMenuButtonBehaviour>().setOnClick(delegate(GameObject sender)
			{
				this.startChoosingButton(0, 10, this.quickSlotLeftKeyLabel, "Swap Item Left", Pole.Positive);
			});
			this.quickSlotRightKeyLabel.GetComponent<SimpleGameMenuButtonBehaviour>().setOnClick(delegate(GameObject sender)
			{
				this.startChoosingButton(0, 11, this.quickSlotRightKeyLabel, "Swap Item Right", Pole.Positive);
			});
		}
		// Shows the keys page with the keyboard help visible and gives the menu row initial focus,
		// leaving the keys grid disabled.
		this.deviceSelectionContainer.gameObject.SetActive(false);
		this.keysSelectionContainer.gameObject.SetActive(true);
		this.learnContainerKeyboard.gameObject.SetActive(true);
		this.learnContainerJoy.gameObject.SetActive(false);
		this.keyboardLayoutKeysSelector.disableSelector(false, false);
		this.keyboardLayoutMenuSelector.enableSelector(true);
		this.setLabelsForKeyboardLayout();
		// The second callback is the reset action. It moves focus to menu cell (1,0), restores the
		// default keys and refreshes the labels.
		this.keyboardLayoutSelectionGui.initialize(delegate(GameObject sender)
		{
			this.onBack();
		}, delegate(GameObject sender)
		{
			this.keyboardLayoutKeysSelector.disableSelector(false, false);
			this.keyboardLayoutMenuSelector.enableSelector(1, 0);
			this.resetKeyboardLayout();
			this.setLabelsForKeyboardLayout();
		}, this.ownerPlayerEntity);
	}

	/// <summary>
	/// Collects each Rewired player's "Default"/"Default" keyboard map, so that a rebind applies to
	/// all players alike.
	/// </summary>
	private static List<KeyboardMap> keyboardMaps
	{
		get
		{
			List<KeyboardMap> list = new List<KeyboardMap>();
			foreach (Rewired.Player player in ReInput.players.AllPlayers)
			{
				list.Add(player.controllers.maps.GetMap<KeyboardMap>(ReInput.controllers.Keyboard.id, "Default", "Default"));
			}
			return list;
		}
	}

	/// <summary>
	/// Writes the default keys, such as W/S for the positive and negative poles of Move Vertical
	/// and Space for Utility. It passes manageConflict false, so no swap step runs and each action
	/// simply receives its listed key.
	/// </summary>
	public void resetKeyboardLayout()
	{
		this.assignKeyboardKeyToAction(false, KeyCode.W, "Move Vertical", Pole.Positive);
		this.assignKeyboardKeyToAction(false, KeyCode.S, "Move Vertical", Pole.Negative);
		this.assignKeyboardKeyToAction(false, KeyCode.D, "Move Horizontal", Pole.Positive);
		this.assignKeyboardKeyToAction(false, KeyCode.A, "Move Horizontal", Pole.Negative);
		this.assignKeyboardKeyToAction(false, KeyCode.F, "Special Ability", Pole.Positive);
		this.assignKeyboardKeyToAction(false, KeyCode.I, "Open Inventory", Pole.Positive);
		this.assignKeyboardKeyToAction(false, KeyCode.M, "Open Map", Pole.Positive);
		this.assignKeyboardKeyToAction(false, KeyCode.B, "Open Beliefs", Pole.Positive);
		this.assignKeyboardKeyToAction(false, KeyCode.Space, "Utility", Pole.Positive);
		this.assignKeyboardKeyToAction(false, KeyCode.P, "Panic", Pole.Positive);
		this.assignKeyboardKeyToAction(false, KeyCode.Q, "Swap Item Left", Pole.Positive);
		this.assignKeyboardKeyToAction(false, KeyCode.E, "Swap Item Right", Pole.Positive);
	}

	/// <summary>
	/// Reads only the system player's "Default" mouse map and returns the first element bound to
	/// the action with the requested pole, wrapped as "[6495ED][name][-]". It returns an empty
	/// string when nothing matches.
	/// </summary>
	public static string getMouseKeyStringForAction(string actionName, Pole axisPole = Pole.Positive)
	{
		ControllerMap map = ReInput.players.SystemPlayer.controllers.maps.GetMap(ControllerType.Mouse, ReInput.controllers.Mouse.id, "Default", "Default");
		if (map.ContainsAction(actionName))
		{
			foreach (ActionElementMap actionElementMap in map.GetElementMapsWithAction(actionName))
			{
				if (actionElementMap.axisContribution == axisPole)
				{
					return "[6495ED][" + actionElementMap.elementIdentifierName + "][-]";
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// A keyboard binding takes priority, so KeyCode.F yields "[6495ED][F][-]". When the action has
	/// no key, meaning KeyCode.None, the mouse binding is tried instead, which may itself be empty.
	/// </summary>
	public static string getKeyboardKeyStringForAction(string actionName, Pole axisPole = Pole.Positive)
	{
		KeyCode keyboardKeyForAction = ControlsMenuGuiRewired.getKeyboardKeyForAction(actionName, axisPole);
		if (keyboardKeyForAction != KeyCode.None)
		{
			return "[6495ED][" + keyboardKeyForAction.ToString() + "][-]";
		}
		return ControlsMenuGuiRewired.getMouseKeyStringForAction(actionName, axisPole);
	}

	/// <summary>
	/// Returns null when no joystick is connected. Otherwise it returns the first joystick of the
	/// first playing player whose controller type is Joystick and who owns one. It falls back to
	/// the first connected joystick when nobody is playing or no player qualifies.
	/// </summary>
	public static Joystick GetSampleJoystick()
	{
		if (ReInput.controllers.joystickCount == 0)
		{
			return null;
		}
		Joystick joystick = null;
		if (GamePlayManager.Self.playingPlayers.Count == 0)
		{
			joystick = ReInput.controllers.Joysticks[0];
		}
		else
		{
			foreach (GamePlayManager.PlayerEntity playerEntity in GamePlayManager.Self.playingPlayers)
			{
				if (playerEntity.controllerType == ControllerType.Joystick && playerEntity.playerRewiredInput.controllers.Joysticks.Count != 0)
				{
					joystick = playerEntity.playerRewiredInput.controllers.Joysticks[0];
					break;
				}
			}
			if (joystick == null)
			{
				joystick = ReInput.controllers.Joysticks[0];
			}
		}
		return joystick;
	}

	/// <summary>
	/// Finds the player that owns the sample joystick, and the loop keeps the last match. It
	/// prefers that player's map for the default controller layout and falls back to the "Default"
	/// layout. Among elements with a matching pole the last one wins. Its name is prefixed by
	/// hardware type, so element N on a PS4 pad becomes "[6495ED][PS4_N][-]". It returns empty when
	/// there is no joystick, no owning player or no binding.
	/// </summary>
	public static string getControllerKeyStringForAction(string actionName, Pole axisPole = Pole.Positive)
	{
		string text = null;
		if (ReInput.controllers.joystickCount == 0)
		{
			return string.Empty;
		}
		Joystick sampleJoystick = ControlsMenuGuiRewired.GetSampleJoystick();
		Rewired.Player player = null;
		foreach (Rewired.Player player2 in ReInput.players.AllPlayers)
		{
			if (ReInput.controllers.IsControllerAssignedToPlayer(ControllerType.Joystick, sampleJoystick.id, player2.id))
			{
				player = player2;
			}
		}
		if (player == null)
		{
			return string.Empty;
		}
		ControllerMap map = player.controllers.maps.GetMap(ControllerType.Joystick, sampleJoystick.id, "Default", GamePlayManager.Self.defaultControllerLayout);
		if (map == null)
		{
			map = player.controllers.maps.GetMap(ControllerType.Joystick, sampleJoystick.id, "Default", "Default");
		}
		if (map.ContainsAction(actionName))
		{
			foreach (ActionElementMap actionElementMap in map.GetElementMapsWithAction(actionName))
			{
				if (actionElementMap.axisContribution == axisPole)
				{
					text = actionElementMap.elementIdentifierName;
				}
			}
		}
		if (text == null)
		{
			return string.Empty;
		}
		return "[6495ED][" + ControlsMenuGuiRewired.getCurrentJoystickPrefix(sampleJoystick) + text + "][-]";
	}

	/// <summary>
	/// Returns false for every joystick here, so the remote-play branch in getCurrentJoystickPrefix
	/// returns the same "PS4_" as the path that skips it.
	/// </summary>
	public static bool isPSVitaRemotePlay(Joystick joystick)
	{
		return false;
	}

	/// <summary>
	/// Looks up the action by name and scans only the system player's "Default" keyboard map. It
	/// returns the first element whose action id and axis contribution both match, and KeyCode.None
	/// when there is none.
	/// </summary>
	public static KeyCode getKeyboardKeyForAction(string actionName, Pole axisPole = Pole.Positive)
	{
		InputAction action = ReInput.mapping.GetAction(actionName);
		IEnumerable<ActionElementMap> allMaps = ReInput.players.SystemPlayer.controllers.maps.GetMap<KeyboardMap>(ReInput.controllers.Keyboard.id, "Default", "Default").AllMaps;
		foreach (ActionElementMap actionElementMap in allMaps)
		{
			if (actionElementMap.actionId == action.id && actionElementMap.axisContribution == axisPole)
			{
				return actionElementMap.keyCode;
			}
		}
		return KeyCode.None;
	}

	/// <summary>
	/// Binds key to the action's pole in every player's keyboard map. With manageConflict it first
	/// swaps bindings. For example, if Up=W and Down=S and S is chosen for Up, the Move Vertical
	/// negative pole receives Up's old key W, and then Up takes S.
	/// </summary>
	public void assignKeyboardKeyToAction(bool manageConflict, KeyCode key, string actionName, Pole axisPole = Pole.Positive)
	{
		InputAction action = ReInput.mapping.GetAction(actionName);
		if (manageConflict)
		{
			// Maps each currently bound key, read from the system player's map, to the action and
			// pole that use it. Entries for positive poles leave axisPole at its default.
			Dictionary<KeyCode, ControlsMenuGuiRewired.PoledAction> dictionary = new Dictionary<KeyCode, ControlsMenuGuiRewired.PoledAction>(default(ControlsMenuGuiRewired.KeyCodeComparer));
			dictionary.Add(ControlsMenuGuiRewired.getKeyboardKeyForAction("Move Vertical", Pole.Positive), new ControlsMenuGuiRewired.PoledAction
			{
				action = "Move Vertical"
			});
			dictionary.Add(ControlsMenuGuiRewired.getKeyboardKeyForAction("Move Vertical", Pole.Negative), new ControlsMenuGuiRewired.PoledAction
			{
				action = "Move Vertical",
				axisPole = Pole.Negative
			});
			dictionary.Add(ControlsMenuGuiRewired.getKeyboardKeyForAction("Move Horizontal", Pole.Positive), new ControlsMenuGuiRewired.PoledAction
			{
				action = "Move Horizontal"
			});
			dictionary.Add(ControlsMenuGuiRewired.getKeyboardKeyForAction("Move Horizontal", Pole.Negative), new ControlsMenuGuiRewired.PoledAction
			{
				action = "Move Horizontal",
				axisPole = Pole.Negative
			});
			dictionary.Add(ControlsMenuGuiRewired.getKeyboardKeyForAction("Special Ability", Pole.Positive), new ControlsMenuGuiRewired.PoledAction
			{
				action = "Special Ability"
			});
			dictionary.Add(ControlsMenuGuiRewired.getKeyboardKeyForAction("Open Inventory", Pole.Positive), new ControlsMenuGuiRewired.PoledAction
			{
				action = "Open Inventory"
			});
			dictionary.Add(ControlsMenuGuiRewired.getKeyboardKeyForAction("Open Map", Pole.Positive), new ControlsMenuGuiRewired.PoledAction
			{
				action = "Open Map"
			});
			dictionary.Add(ControlsMenuGuiRewired.getKeyboardKeyForAction("Open Beliefs", Pole.Positive), new ControlsMenuGuiRewired.PoledAction
			{
				action = "Open Beliefs"
			});
			dictionary.Add(ControlsMenuGuiRewired.getKeyboardKeyForAction("Utility", Pole.Positive), new ControlsMenuGuiRewired.PoledAction
			{
				action = "Utility"
			});
			dictionary.Add(ControlsMenuGuiRewired.getKeyboardKeyForAction("Panic", Pole.Positive), new ControlsMenuGuiRewired.PoledAction
			{
				action = "Panic"
			});
			dictionary.Add(ControlsMenuGuiRewired.getKeyboardKeyForAction("Swap Item Left", Pole.Positive), new ControlsMenuGuiRewired.PoledAction
			{
				action = "Swap Item Left"
			});
			dictionary.Add(ControlsMenuGuiRewired.getKeyboardKeyForAction("Swap Item Right", Pole.Positive), new ControlsMenuGuiRewired.PoledAction
			{
				action = "Swap Item Right"
			});
			if (dictionary.ContainsKey(key))
			{
				KeyCode keyboardKeyForAction = ControlsMenuGuiRewired.getKeyboardKeyForAction(actionName, axisPole);
				// The recursive call passes false, so the displaced action takes the old key
				// without starting another conflict check.
				this.assignKeyboardKeyToAction(false, keyboardKeyForAction, dictionary[key].action, dictionary[key].axisPole);
			}
		}
		// An action with no element yet gets a new element. Otherwise the element with the
		// requested pole is replaced in place, which keeps the opposite pole of a shared axis such
		// as Move Vertical untouched.
		foreach (KeyboardMap keyboardMap in ControlsMenuGuiRewired.keyboardMaps)
		{
			ActionElementMap actionElementMap = null;
			ActionElementMap[] elementMapsWithAction = keyboardMap.GetElementMapsWithAction(action.id);
			if (elementMapsWithAction == null)
			{
				keyboardMap.ReplaceOrCreateElementMap(new ElementAssignment(key, ModifierKeyFlags.None, action.id, axisPole));
			}
			else
			{
				for (int i = 0; i < elementMapsWithAction.Length; i++)
				{
					if (elementMapsWithAction[i].axisContribution == axisPole)
					{
						actionElementMap = elementMapsWithAction[i];
						break;
					}
				}
				keyboardMap.ReplaceElementMap(actionElementMap.id, action.id, axisPole, key, ModifierKeyFlags.None);
			}
		}
		// Marks CatalogManager's conversion tables dirty after any change to the bindings.
		CatalogManager.conversionTablesAreDirty = true;
	}

	/// <summary>
	/// Unbound actions appear as "None" because KeyCode.None.ToString() is shown as-is.
	/// </summary>
	private void setLabelsForKeyboardLayout()
	{
		this.moveUpKeyLabel.text = ControlsMenuGuiRewired.getKeyboardKeyForAction("Move Vertical", Pole.Positive).ToString();
		this.moveDownKeyLabel.text = ControlsMenuGuiRewired.getKeyboardKeyForAction("Move Vertical", Pole.Negative).ToString();
		this.moveRightKeyLabel.text = ControlsMenuGuiRewired.getKeyboardKeyForAction("Move Horizontal", Pole.Positive).ToString();
		this.moveLeftKeyLabel.text = ControlsMenuGuiRewired.getKeyboardKeyForAction("Move Horizontal", Pole.Negative).ToString();
		this.specialAbilityKeyLabel.text = ControlsMenuGuiRewired.getKeyboardKeyForAction("Special Ability", Pole.Positive).ToString();
		this.openInventoryKeyLabel.text = ControlsMenuGuiRewired.getKeyboardKeyForAction("Open Inventory", Pole.Positive).ToString();
		this.openMapKeyLabel.text = ControlsMenuGuiRewired.getKeyboardKeyForAction("Open Map", Pole.Positive).ToString();
		this.openBeliefsKeyLabel.text = ControlsMenuGuiRewired.getKeyboardKeyForAction("Open Beliefs", Pole.Positive).ToString();
		this.utilityKeyLabel.text = ControlsMenuGuiRewired.getKeyboardKeyForAction("Utility", Pole.Positive).ToString();
		this.panicButtonKeyLabel.text = ControlsMenuGuiRewired.getKeyboardKeyForAction("Panic", Pole.Positive).ToString();
		this.quickSlotLeftKeyLabel.text = ControlsMenuGuiRewired.getKeyboardKeyForAction("Swap Item Left", Pole.Positive).ToString();
		this.quickSlotRightKeyLabel.text = ControlsMenuGuiRewired.getKeyboardKeyForAction("Swap Item Right", Pole.Positive).ToString();
	}

	/// <summary>
	/// Assigning this property, even with the same value, marks the conversion tables dirty and
	/// rewrites the controller labels.
	/// </summary>
	private string shownControllerLayout
	{
		get
		{
			return this._shownControllerLayout;
		}
		set
		{
			this._shownControllerLayout = value;
			CatalogManager.conversionTablesAreDirty = true;
			this.setLabelsForControllerLayout(this._shownControllerLayout);
		}
	}

	private void setLabelsForControllerLayout(string layout)
	{
		// The labels come from fixed catalog keys, and both triggers share the
		// KEYDESCRIPTION_SUPER text.
		this.leftTriggerLabel.text = CatalogManager.Self["KEYDESCRIPTION_SUPER"];
		this.rightTriggerLabel.text = CatalogManager.Self["KEYDESCRIPTION_SUPER"];
		this.leftButtonLabel.text = CatalogManager.Self["KEYDESCRIPTION_UTILITY"];
		this.rightButtonLabel.text = CatalogManager.Self["KEYDESCRIPTION_ATTACK_THROW"];
		this.LeftStickLabel.text = CatalogManager.Self["KEYDESCRIPTION_MOVEMENT"];
		this.dPadLabel.text = CatalogManager.Self["KEYDESCRIPTION_CHANGE_ITEM"];
		this.rightStickLabel.text = CatalogManager.Self["KEYDESCRIPTION_AIM"];
		this.rightStickButtonLabel.text = CatalogManager.Self["KEYDESCRIPTION_PANIC"];
		this.startButtonLabel.text = CatalogManager.Self["KEYDESCRIPTION_PAUSE"];
		this.bottomButtonLabel.text = CatalogManager.Self["KEYDESCRIPTION_USE_PICKUP_EAT"];
		this.topButtonLabel.text = CatalogManager.Self["KEYDESCRIPTION_INTERFACES"];
	}

	/// <summary>
	/// Shows the controller page and sets its picture. The PS4 texture is used only when every
	/// joystick in the list has one of the three PS GUIDs (Dshock4, Dshock3, Dshock2). Any other
	/// joystick selects the Xbox texture. An empty list leaves flag true, so the PS4 picture is
	/// shown.
	/// </summary>
	public void onControllerSelection()
	{
		this.deviceSelectionContainer.gameObject.SetActive(false);
		this.keysSelectionContainer.gameObject.SetActive(true);
		this.learnContainerKeyboard.gameObject.SetActive(false);
		this.learnContainerJoy.gameObject.SetActive(true);
		this.switchMonoControlsContainer.SetActive(false);
		this.psVitaControlsContainer.SetActive(false);
		this.standardControlsContainer.SetActive(true);
		bool flag = true;
		IList<Joystick> list;
		if (this.ownerPlayerEntity == null)
		{
			list = ReInput.controllers.Joysticks;
		}
		else
		{
			list = this.ownerPlayerEntity.playerRewiredInput.controllers.Joysticks;
		}
		foreach (Joystick joystick in list)
		{
			Guid hardwareTypeGuid = joystick.hardwareTypeGuid;
			string text = hardwareTypeGuid.ToString();
			if (!(text == "cd9718bf-a87a-44bc-8716-60a0def28a9f") && !(text == "71dfe6c8-9e81-428f-a58e-c7e664b7fbed") && !(text == "c3ad3cad-c7cf-4ca8-8c2e-e3df8d9960bb"))
			{
				flag = false;
				break;
			}
		}
		if (flag)
		{
			this.controllerTexture.mainTexture = this.ps4Texture;
		}
		else
		{
			this.controllerTexture.mainTexture = this.xboxTexture;
		}
		this.controllerLayoutMenuSelector.enableSelector(true);
		if (this.ownerPlayerEntity == null)
		{
			// Assigning through the property fills the labels straight away.
			this.shownControllerLayout = GamePlayManager.Self.defaultControllerLayout;
		}
		else
		{
			this.shownControllerLayout = this.ownerPlayerEntity.currentControllerLayout;
		}
		// Next and previous both call switchLayout, which toggles between two layouts, so the
		// direction makes no difference.
		this.controllerLayoutSelectionGui.initialize(delegate(GameObject sender)
		{
			this.onBack();
		}, delegate(GameObject sender)
		{
			this.onNext();
		}, delegate(GameObject sender)
		{
			this.onPrevious();
		}, this.ownerPlayerEntity);
	}

	/// <summary>
	/// The owner's Rewired player supplies menu input, or the system player when there is no owner.
	/// </summary>
	private void Update()
	{
		Rewired.Player player;
		if (this.ownerPlayerEntity == null)
		{
			player = ReInput.players.SystemPlayer;
		}
		else
		{
			player = this.ownerPlayerEntity.playerRewiredInput;
		}
		// While a rebind is pending, each frame polls for the first key down. Escape is never
		// bound, and the early return skips the Cancel check, so the choice ends only through
		// another key or through onBack.
		if (this.activeKeyCodeChoice != null)
		{
			ControllerPollingInfo controllerPollingInfo = ReInput.controllers.Keyboard.PollForFirstKeyDown();
			if (controllerPollingInfo.success && controllerPollingInfo.keyboardKey != KeyCode.Escape)
			{
				this.assignKeyboardKeyToAction(true, controllerPollingInfo.keyboardKey, this.activeKeyCodeChoice.choosingAction, this.activeKeyCodeChoice.choosingAxisPole);
				this.setLabelsForKeyboardLayout();
				this.stopChoosingButton();
			}
			return;
		}
		// Cancel or Open Menu plays the cancel sound and steps back one level, as the back button
		// does.
		if (player.GetButtonDown("Cancel") || player.GetButtonDown("Open Menu"))
		{
			EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);
			this.onBack();
		}
	}

	public void onNext()
	{
		this.switchLayout();
	}

	public void onPrevious()
	{
		this.switchLayout();
	}

	/// <summary>
	/// Toggles between "Default" and "GreenThumb". Any other current value, including null, becomes
	/// "Default".
	/// </summary>
	private void switchLayout()
	{
		if (this.shownControllerLayout == "Default")
		{
			this.shownControllerLayout = "GreenThumb";
			return;
		}
		this.shownControllerLayout = "Default";
	}

	/// <summary>
	/// Compares the stored controls version, 0 if absent, with GameOptions.controlsVersion parsed
	/// as an int. If stored is 2 and current is 3, the current Rewired bindings are saved over the
	/// stored ones and true is returned. If both are 3, the stored bindings are loaded and false is
	/// returned. The current version is written back in both cases.
	/// </summary>
	public static bool controlsVersioningCheck()
	{
		bool result = false;
		int num = EvilFileSystem.Self.PPGetInt("ConstrolsVersion", 0);
		int num2 = int.Parse(GameOptions.controlsVersion);
		if (num2 > num)
		{
			GameOptions.Self.rewiredSaveData.Save();
			result = true;
		}
		else
		{
			GameOptions.Self.rewiredSaveData.Load();
		}
		EvilFileSystem.Self.PPSetInt("ConstrolsVersion", num2);
		return result;
	}

	/// <summary>
	/// Steps back one level. A pending rebind is cancelled first. If the controller page is
	/// visible, its shown layout is kept as the default layout or the owner's layout. The Rewired
	/// data is then saved. Without an owner the keys page returns to device selection; otherwise
	/// onClose runs and the menu destroys itself.
	/// </summary>
	public void onBack()
	{
		if (this.activeKeyCodeChoice != null)
		{
			this.stopChoosingButton();
			return;
		}
		if (this.learnContainerJoy.gameObject.activeSelf)
		{
			if (this.ownerPlayerEntity == null)
			{
				GamePlayManager.Self.defaultControllerLayout = this.shownControllerLayout;
			}
			else
			{
				this.ownerPlayerEntity.currentControllerLayout = this.shownControllerLayout;
			}
		}
		GameOptions.Self.rewiredSaveData.Save();
		if (this.ownerPlayerEntity == null && this.keysSelectionContainer.gameObject.activeSelf)
		{
			this.deviceSelectionContainer.gameObject.SetActive(true);
			this.keysSelectionContainer.gameObject.SetActive(false);
			return;
		}
		if (this.onClose != null)
		{
			this.onClose();
		}
		this.destroy();
	}

	/// <summary>
	/// Destroys the whole GameObject, which removes the menu.
	/// </summary>
	public void destroy()
	{
		if (base.gameObject != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	/// <summary>
	/// Records the label to update, the action name and the axis pole for a pending keyboard
	/// rebind.
	/// </summary>
	private class ActiveKeyCodeChoice
	{
		public UILabel choosingButtonLabel;

		public string choosingAction;

		public Pole choosingAxisPole;
	}

	/// <summary>
	/// An action/pole pair used as the value of the conflict dictionary in
	/// assignKeyboardKeyToAction.
	/// </summary>
	private class PoledAction
	{
		public string action;

		public Pole axisPole;
	}

	/// <summary>
	/// Equality comparer for KeyCode that uses the enum's integer value as the hash code. It is
	/// passed to the conflict dictionary.
	/// </summary>
	public struct KeyCodeComparer : IEqualityComparer<KeyCode>
	{
		public bool Equals(KeyCode x, KeyCode y)
		{
			return x == y;
		}

		public int GetHashCode(KeyCode x)
		{
			return (int)x;
		}
	}

	/// <summary>
	/// Signature of the callback that onBack invokes before the menu is destroyed.
	/// </summary>
	public delegate void OnClose();
}
