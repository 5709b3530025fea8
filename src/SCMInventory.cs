/*
 * Runs a single, reused inventory screen. The left side is a backpack split across tab panels. The
 * right side pages between equipment, stats, effects and, when a stash is open, the stash
 * contents. create activates the cached instance, hooks the drop slot to selling or dropping
 * according to the open mode, and calls init. On its first run, init wires every panel's
 * outOfBounds delegates so that a cursor marker leaving one panel's edge is handed to a matching
 * position in a neighbouring panel. Update refreshes currency each frame, cycles rightPanelState
 * on the page buttons through the enable*Sheet methods, and refreshes the sheet on show.
 * closeInterface relies on inventoryOpenMode being unchanged since create, so it removes the same
 * handler that create added.
 */
using UnityEngine;

public class SCMInventory : GameInterface {
	public enum InventoryModes {
		Normal,
		Sell,
		Stash,
		KeepOldMode
	}

	public enum RightPanelState {
		Character,
		Stats,
		Effects,
		Stash
	}

	public GameObject characterSheetEquipSide;
	public GameObject characterSheetPortraitSide;
	public GameObject characterArmorSheetSide;
	public GameObject characterArmorBgSide;
	public GameObject classBar;
	public GameObject dropInfoGo;
	public GameObject sellInfoGo;
	public UILabel dropInfoLabel;
	public UILabel sellInfoLabel;
	public UILabel turnPageInfoLabel;
	public UILabel rightTitle;
	public GUICharacterPortrait portraitWidget;
	public SCMInventoryPanel[] backpackPanels;
	public SCMInventoryPanel equipPanel;
	public SCMInventoryPanel beltPanel;
	public SCMInventoryPanel stashPanel;
	/// <summary>
	/// Right-side panel that last received the marker. The enable*Sheet methods check it to decide
	/// whether the marker must move to the new page's first panel.
	/// </summary>
	SCMMarkerPanel lastPanelRight = null;
	public SCMStatsTooltipPanel primaryStatsPanel;
	public SCMStatsTooltipPanel armorStatsPanel;
	public SCMStatsTooltipPanel armorCharPanel;
	public SCMStatsTooltipPanel secondaryStatsPanel;
	public SCMSpecialAbilityTooltipPanel specialAbilityPanel;
	public UILabel moneyLabel;
	public UILabel biscuitsLabel;
	public UILabel charSheetPerks;

	// Character Header
	public UILabel characterClassPower;
	public UILabel className;
	public UIProgressBar hpBar;
	public UIProgressBar manaBar;
	public UILabel hpBarLabel;
	public UILabel manaBarLabel;

	public StatsheetGui charArmorSheet;
	public StatsheetGui charAttackSheet;
	public StatsheetGui statsSheet;
	public SCMEffectsTooltipPanel effectSheetPanel;

	public SCMInspectorGui inspectorGui;

	public GuiInventoryDropSlot dropSlot;

	private GameUnit gameUnit;

	[System.NonSerialized]
	[HideInInspector]
	public string moveSrcContainer;
	[HideInInspector]
	public int moveSrcSlot;

	/// <summary>
	/// Singleton created once by cachePrefab and reused for every later open; it is only
	/// deactivated on close, never destroyed here.
	/// </summary>
	public static SCMInventory self;
	/// <summary>
	/// Static, so it survives between opens; a create call with KeepOldMode reuses whatever mode
	/// the previous open stored.
	/// </summary>
	public static InventoryModes inventoryOpenMode;
	/// <summary>
	/// Overwritten by every create call, including with null, and handed to stashPanel.init on each
	/// init.
	/// </summary>
	public static GameUnit currentlyOpenedStash = null;

	/// <summary>
	/// False until the first init has wired the outOfBounds delegates; later inits only rebind
	/// panel contents and owners and clear markers.
	/// </summary>
	private bool firstInitDone = false;

	/// <summary>
	/// Static, so the page shown last is remembered across opens; the backpack delegates read it at
	/// the moment the marker leaves a panel, not when they are created.
	/// </summary>
	public static RightPanelState rightPanelState = RightPanelState.Character;

	/// <summary>
	/// Passed as the last fillStatSheet argument only on the first fill after construction, then
	/// cleared; charArmorSheetNames works the same way for the armour sheet.
	/// </summary>
	private bool statsSheetNames = true;
	private bool charArmorSheetNames = true;

	/// <summary>
	/// Instantiates the "SCMInventory" resource under the GUI root and keeps it inactive; the null
	/// check on self makes repeated calls do nothing.
	/// </summary>
	public static void cachePrefab() {
		if (self != null) return;
		self = NGUITools.AddChild(GameOptions.Self.GuiRoot, Resources.Load("SCMInventory") as GameObject).GetComponent<SCMInventory>();
		self.gameObject.SetActive(false);
	}

	/// <summary>
	/// Opens the inventory for one player and returns the singleton. otherInterfaceOwner becomes
	/// the stash source, and openMode chooses what a drop onto dropSlot does.
	/// </summary>
	public static SCMInventory create(GamePlayManager.PlayerEntity ownerPlayerEntity, InventoryModes openMode, GameUnit otherInterfaceOwner) {
		// Stored before init runs, because init passes this value to stashPanel.init.
		currentlyOpenedStash = otherInterfaceOwner;

		if (self == null) {
			cachePrefab();
		}

		self.gameObject.SetActive(true);
		self.ownerPlayerEntity = ownerPlayerEntity;
		self.gameUnit = ownerPlayerEntity.playerController.connector.gameUnit;
		self.interfaceType = GameInterfaceTypes.Inventory;

		// KeepOldMode is never stored. On the very first open it leaves the static at its default,
		// Normal, so the switch below never sees KeepOldMode.
		if (openMode != InventoryModes.KeepOldMode) inventoryOpenMode = openMode;

		switch (inventoryOpenMode) {
			case InventoryModes.Sell:
				self.dropInfoGo.SetActive(false);
				self.sellInfoGo.SetActive(true);
				// Handlers are added on every open and removed in closeInterface; each create must
				// be paired with one close, or a drop would fire the handler more than once.
				self.dropSlot.onDropped += ownerPlayerEntity.playerController.sellInventoryItem;
				break;
			case InventoryModes.Stash:
				self.dropInfoGo.SetActive(true);
				self.sellInfoGo.SetActive(false);
				self.dropSlot.onDropped += ownerPlayerEntity.playerController.dropInventoryItem;
				break;
			case InventoryModes.Normal:
				self.dropInfoGo.SetActive(true);
				self.sellInfoGo.SetActive(false);
				self.dropSlot.onDropped += ownerPlayerEntity.playerController.dropInventoryItem;
				break;
		}
		// Must run after ownerPlayerEntity, gameUnit and inventoryOpenMode are set, since init
		// reads all three.
		self.init();
		GameInterface.isInterfaceOpen = true;
		return self;
	}

	/// <summary>
	/// Removes the drop handler chosen by the current inventoryOpenMode, hides the screen and runs
	/// the panel teardown.
	/// </summary>
	public override void closeInterface() {
		base.closeInterface();

		switch (inventoryOpenMode) {
			case InventoryModes.Sell:
				self.dropSlot.onDropped -= ownerPlayerEntity.playerController.sellInventoryItem;
				break;
			case InventoryModes.Stash:
				self.dropSlot.onDropped -= ownerPlayerEntity.playerController.dropInventoryItem;
				break;
			case InventoryModes.Normal:
				self.dropSlot.onDropped -= ownerPlayerEntity.playerController.dropInventoryItem;
				break;
		}

		self.gameObject.SetActive(false);
		// Called directly because the GameObject is only deactivated here, so Unity would not
		// invoke OnDestroy on its own.
		OnDestroy();
	}

	/// <summary>
	/// Fills the bar with the current/max fraction and colours it from that fraction. For example,
	/// 30 of 120 gives 0.25, and the label reads "30/120".
	/// </summary>
	public void setHealth(int value, int max) {
		float barValue = (float)value / max;
		hpBar.value = barValue;
		hpBar.foregroundWidget.color = GameGui.getHpBarColor(barValue);
		hpBarLabel.text = value + "/" + max;
	}

	/// <summary>
	/// Same fraction as setHealth, but the mana bar keeps its colour.
	/// </summary>
	public void setMana(int value, int max) {
		float barValue = (float)value / max;
		manaBar.value = barValue;
		manaBarLabel.text = value + "/" + max;
	}

	/// <summary>
	/// Refreshes labels and panels for the current owner. Only on the first call does it also build
	/// the marker navigation graph between panels. It ends by choosing the right-side page for the
	/// open mode.
	/// </summary>
	void init() {


		dropInfoLabel.text = CatalogManager.Self["MENU_INVENTORY_DROP_INFO", ownerPlayerEntity];
		sellInfoLabel.text = CatalogManager.Self["MENU_INVENTORY_SELL_INFO", ownerPlayerEntity];
		turnPageInfoLabel.text = CatalogManager.Self["MENU_INVENTORY_TURN_PAGE_INFO", ownerPlayerEntity];

		// A Rect of (.25, .25, .5, .5) samples the centre half of the portrait texture in each
		// direction.
		portraitWidget.uiTexture.uvRect = new Rect(.25f, .25f, .5f, .5f);
		portraitWidget.character = gameUnit.gameUnitName;
		portraitWidget.linkCharacterPreset(gameUnit.gameObject.GetComponent<CharacterPreset>());

		// Resets marker tracking so that the first page switch after opening starts from the
		// equipment panel.
		lastPanelRight = equipPanel;

		charArmorSheet.fillStatSheet("PlayerMainArmors", gameUnit, true, false);
		charAttackSheet.fillStatSheet("PlayerMainAttacks", gameUnit, true, false);
		// Reads the unit value at keys 10000 then 60 as an int for the header.
		characterClassPower.text = gameUnit[10000][60].asInt.ToString();
		setHealth(ownerPlayerController.healthPoints, ownerPlayerController.maxHealthPoints);
		setMana(ownerPlayerController.manaPoints, ownerPlayerController.maxManaPoints);
		className.text = CatalogManager.Self[SelectPlayerGui2.getCharacterClassName(ownerPlayerEntity.playerController.connector.gameUnit.gameUnitName)+"_NAME"];
		moneyLabel.text = ownerPlayerController.money.ToString();
		biscuitsLabel.text = PlayerController.globalDogCoins.ToString();

		// Re-open path: the delegates already exist and capture this instance, so only data
		// sources and owners are refreshed and every marker is cleared before backpackPanels[0]
		// takes it below.
		if (firstInitDone) {
			foreach(SCMInventoryPanel panel in backpackPanels) {
				panel.init(this, BelsalorGameplay.sharedInventory, ownerPlayerController);
			}

			// Configure the panel to show the player equipment
			equipPanel.init(this, gameUnit, ownerPlayerController);
			
			// Configure the panel to show the player belt equipment
			beltPanel.init(this, gameUnit, ownerPlayerController);
			
			// Configure the panel to show the player stash
			stashPanel.init(this, currentlyOpenedStash, ownerPlayerController);

			primaryStatsPanel.setPanelOwner(ownerPlayerController);
			secondaryStatsPanel.setPanelOwner(ownerPlayerController);
			armorStatsPanel.setPanelOwner(ownerPlayerController);
			armorCharPanel.setPanelOwner(ownerPlayerController);
			specialAbilityPanel.setPanelOwner(ownerPlayerController);
			effectSheetPanel.setPanelOwner(ownerPlayerController);
			stashPanel.setPanelOwner(ownerPlayerController);

			equipPanel.disableMarker();
			beltPanel.disableMarker();
			primaryStatsPanel.disableMarker();
			secondaryStatsPanel.disableMarker();
			armorStatsPanel.disableMarker();
			armorCharPanel.disableMarker();
			specialAbilityPanel.disableMarker();
			effectSheetPanel.disableMarker();
			stashPanel.disableMarker();
		} else {
			// Set first so the delegate wiring below happens only once per instance.
			firstInitDone = true;

			stashPanel.init(this, currentlyOpenedStash, ownerPlayerController);

			// Leaving the stash on either side enables the marker on every backpack panel,
			// including hidden tabs, keeping the stash row. Right enters at first coordinate 0,
			// left at 5.
			stashPanel.outOfBoundsRight = delegate() {
				stashPanel.disableMarker();
				foreach(SCMInventoryPanel panel in backpackPanels) {
					panel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, stashPanel.getMarkerPosition()[1]);
				}

				return true;
			};

			stashPanel.outOfBoundsLeft = delegate() {
				stashPanel.disableMarker();
				foreach(SCMInventoryPanel panel in backpackPanels) {
					panel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 5, stashPanel.getMarkerPosition()[1]);
				}

				return true;
			};

			// Configure the panels to show the player backpack
			foreach(SCMInventoryPanel panel in backpackPanels) {
				panel.init(this, BelsalorGameplay.sharedInventory, ownerPlayerController);

				// Leaving a backpack panel to the right picks a target from rightPanelState and
				// the marker row, getMarkerPosition()[1], and clears the marker on every backpack
				// panel first.
				panel.outOfBoundsRight = delegate() {
					switch (rightPanelState) {
						case RightPanelState.Stash:
							foreach (SCMInventoryPanel secPanel in backpackPanels) {
								secPanel.disableMarker();
							}

							stashPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, panel.getMarkerPosition()[1]);
							return true;
						case RightPanelState.Character:
							foreach (SCMInventoryPanel secPanel in backpackPanels) {
								secPanel.disableMarker();
							}
							// Character page row mapping: rows 0–1 go to equip (1,0), row 2 to
							// equip (0,1), row 3 to equip (0,2), row 4 to the belt, and 5 or more
							// to armorCharPanel. For example, row 3 fails the <=1 and <=2 tests
							// and lands on equip row 2.
							if (panel.getMarkerPosition()[1] <= 1) {
								lastPanelRight = equipPanel;
								equipPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 1, 0);
							} else if (panel.getMarkerPosition()[1] <= 2) {
								lastPanelRight = equipPanel;
								equipPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 1);
							} else if (panel.getMarkerPosition()[1] <= 3) {
								lastPanelRight = equipPanel;
								equipPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 2);
							} else if (panel.getMarkerPosition()[1] <= 4) {
								lastPanelRight = beltPanel;
								beltPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 0);
							} else {
								lastPanelRight = armorCharPanel;
								armorCharPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 0);
							}
							return true;
						case RightPanelState.Stats:
							foreach (SCMInventoryPanel secPanel in backpackPanels) {
								secPanel.disableMarker();
							}

							// Stats page: rows 0–1 go to primary row 0, row 2 to primary row 3,
							// row 3 to the special ability, row 4 to armour row 0, and 5 or more
							// to armour row 3.
							if (panel.getMarkerPosition()[1] <= 1) {
								lastPanelRight = primaryStatsPanel;
								primaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 0);
							} else if (panel.getMarkerPosition()[1] <= 2) {
								lastPanelRight = primaryStatsPanel;
								primaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 3);
							} else if (panel.getMarkerPosition()[1] <= 3) {
								lastPanelRight = specialAbilityPanel;
								specialAbilityPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 0);
							} else if (panel.getMarkerPosition()[1] <= 4) {
								lastPanelRight = armorStatsPanel;
								armorStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 0);
							} else {
								lastPanelRight = armorStatsPanel;
								armorStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 3);
							}
							return true;
						case RightPanelState.Effects:
							foreach (SCMInventoryPanel secPanel in backpackPanels) {
								secPanel.disableMarker();
							}

							lastPanelRight = effectSheetPanel;
							// Effects uses the panel's default position and leaves the switch by
							// break, reaching the shared return true below.
							effectSheetPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.DefaultPosition, 0, 0);
							break;
					}
					return true;
				};

				// Mirror of the right-edge mapping for leaving on the left. The equip and belt
				// targets use other first coordinates, and the stash enters at 5.
				panel.outOfBoundsLeft = delegate() {
					switch (rightPanelState) {
						case RightPanelState.Stash:
							foreach (SCMInventoryPanel secPanel in backpackPanels) {
								secPanel.disableMarker();
							}

							stashPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 5, panel.getMarkerPosition()[1]);
							return true;
						case RightPanelState.Character:
							foreach (SCMInventoryPanel secPanel in backpackPanels) {
								secPanel.disableMarker();
							}
							if (panel.getMarkerPosition()[1] <= 1) {
								lastPanelRight = equipPanel;
								equipPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 1, 0);
							} else if (panel.getMarkerPosition()[1] <= 2) {
								lastPanelRight = equipPanel;
								equipPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 2, 1);
							} else if (panel.getMarkerPosition()[1] <= 3) {
								lastPanelRight = equipPanel;
								equipPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 2, 2);
							} else if (panel.getMarkerPosition()[1] <= 4) {
								lastPanelRight = beltPanel;
								beltPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 2, 0);
							} else {
								lastPanelRight = armorCharPanel;
								armorCharPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 5, 0);
							}
							return true;
						case RightPanelState.Stats:
							foreach (SCMInventoryPanel secPanel in backpackPanels) {
								secPanel.disableMarker();
							}

							// Stats page on this side maps row r to secondary row 2r by exact
							// match. For example, row 3 gives (0,6), and any row outside 0–4 gives
							// row 10.
							if (panel.getMarkerPosition()[1] == 0) {
								lastPanelRight = secondaryStatsPanel;
								secondaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 0);
							} else if (panel.getMarkerPosition()[1] == 1) {
								lastPanelRight = secondaryStatsPanel;
								secondaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 2);
							} else if (panel.getMarkerPosition()[1] == 2) {
								lastPanelRight = secondaryStatsPanel;
								secondaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 4);
							} else if (panel.getMarkerPosition()[1] == 3) {
								lastPanelRight = secondaryStatsPanel;
								secondaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 6);
							} else if (panel.getMarkerPosition()[1] == 4) {
								lastPanelRight = secondaryStatsPanel;
								secondaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 8);
							} else {
								lastPanelRight = secondaryStatsPanel;
								secondaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 10);
							}
							return true;
						case RightPanelState.Effects:
							foreach (SCMInventoryPanel secPanel in backpackPanels) {
								secPanel.disableMarker();
							}

							lastPanelRight = effectSheetPanel;
							effectSheetPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.DefaultPosition, 0, 0);
							break;
					}
					return true;
				};
			}

			// Configure the panel to show the player equipment
			equipPanel.init(this, gameUnit, ownerPlayerController);

			// Equipment rows are offset by one when returning to the backpack. For example, equip
			// row 0 lands on backpack row 1, the same row that leads back into equip (1,0).
			equipPanel.outOfBoundsLeft = delegate() {
				equipPanel.disableMarker();
				foreach(SCMInventoryPanel panel in backpackPanels) {
					panel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 5, equipPanel.getMarkerPosition()[1] + 1);
				}

				return true;
			};

			equipPanel.outOfBoundsRight = delegate() {
				equipPanel.disableMarker();
				foreach(SCMInventoryPanel panel in backpackPanels) {
					panel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, equipPanel.getMarkerPosition()[1] + 1);
				}

				return true;
			};

			// Keeps the first coordinate when dropping into the belt, so the marker stays in the
			// same column position.
			equipPanel.outOfBoundsBottom = delegate() {
				equipPanel.disableMarker();
				beltPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, equipPanel.getMarkerPosition()[0], 0);
				lastPanelRight = beltPanel;
				return true;
			};
			
			// Configure the panel to show the player belt equipment
			beltPanel.init(this, gameUnit, ownerPlayerController);

			// Belt exits to backpack row 4, the row that leads back into the belt from either
			// side.
			beltPanel.outOfBoundsLeft = delegate() {
				beltPanel.disableMarker();
				foreach(SCMInventoryPanel panel in backpackPanels) {
					panel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 5, 4);
				}

				return true;
			};

			beltPanel.outOfBoundsRight = delegate() {
				beltPanel.disableMarker();
				foreach(SCMInventoryPanel panel in backpackPanels) {
					panel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 4);
				}

				return true;
			};

			// Returns to equip row 2, the lowest row the backpack mapping reaches in equip.
			beltPanel.outOfBoundsTop = delegate() {
				beltPanel.disableMarker();
				equipPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, beltPanel.getMarkerPosition()[0], 2);
				lastPanelRight = equipPanel;
				return true;
			};

			beltPanel.outOfBoundsBottom = delegate() {
				beltPanel.disableMarker();
				armorCharPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, beltPanel.getMarkerPosition()[0], 0);
				lastPanelRight = armorCharPanel;
				return true;
			};

			// armorCharPanel, like the stats panels below, is initialised with the owner only and
			// is not given a container unit.
			armorCharPanel.init(this, ownerPlayerController);

			armorCharPanel.outOfBoundsLeft  = delegate() {
				armorCharPanel.disableMarker();
				foreach(SCMInventoryPanel panel in backpackPanels) {
					panel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 5, 5);
				}

				return true;
			};
		
			armorCharPanel.outOfBoundsRight = delegate() {
				armorCharPanel.disableMarker();
				foreach(SCMInventoryPanel panel in backpackPanels) {
					panel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 5);
				}

				return true;
			};

			// Returns false without moving the marker when the first coordinate is above 2, so
			// only positions 0–2 lead up into the belt.
			armorCharPanel.outOfBoundsTop = delegate() {
				if (armorCharPanel.getMarkerPosition()[0] > 2) return false;
				armorCharPanel.disableMarker();
				beltPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, armorCharPanel.getMarkerPosition()[0], 0);
				lastPanelRight = beltPanel;
				return true;
			};

			primaryStatsPanel.init(this, ownerPlayerController);
			
			// Rows 0–1 return to backpack row 1, rows 2–4 to row 2, and anything larger to row 3.
			primaryStatsPanel.outOfBoundsLeft = delegate() {
				if (primaryStatsPanel.getMarkerPosition()[1] <= 1) {
					primaryStatsPanel.disableMarker();
					foreach(SCMInventoryPanel panel in backpackPanels) {
						panel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 5, 1);
					}

					return true;
				} else if (primaryStatsPanel.getMarkerPosition()[1] <= 4) {
					primaryStatsPanel.disableMarker();
					foreach(SCMInventoryPanel panel in backpackPanels) {
						panel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 5, 2);
					}

					return true;
				}

				primaryStatsPanel.disableMarker();
				foreach(SCMInventoryPanel panel in backpackPanels) {
					panel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 5, 3);
				}

				return true;
			};
			
			// Moves across to the same row of the secondary panel; only rows 0–5 have a case.
			primaryStatsPanel.outOfBoundsRight = delegate() {
				primaryStatsPanel.disableMarker();

				switch (primaryStatsPanel.getMarkerPosition()[1]) {
					case 0:
						secondaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 0);
						break;
					case 1:
						secondaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 1);
						break;
					case 2:
						secondaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 2);
						break;
					case 3:
						secondaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 3);
						break;
					case 4:
						secondaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 4);
						break;
					case 5:
						secondaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 5);
						break;
				}

				lastPanelRight = secondaryStatsPanel;

				return true;
			};

			// Enters the special ability panel at its default position, the panel between primary
			// and armour stats.
			primaryStatsPanel.outOfBoundsBottom = delegate() {
				primaryStatsPanel.disableMarker();
				specialAbilityPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.DefaultPosition, 0, 0);
				lastPanelRight = specialAbilityPanel;
				return true;
			};

			armorStatsPanel.init(this, ownerPlayerController);
			
			// Rows 0–1 return to backpack row 4, and every other row to row 5.
			armorStatsPanel.outOfBoundsLeft = delegate() {
				armorStatsPanel.disableMarker();

				if (armorStatsPanel.getMarkerPosition()[1] <= 1) {
					foreach(SCMInventoryPanel panel in backpackPanels) {
						panel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 5, 4);
					}

					return true;
				} else {
					foreach(SCMInventoryPanel panel in backpackPanels) {
						panel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 5, 5);
					}

					return true;
				}
			};
			
			// Armour row r maps to secondary row r + 7. For example, row 2 gives 9, so the
			// secondary panel's lower rows line up with the armour panel.
			armorStatsPanel.outOfBoundsRight = delegate() {
				armorStatsPanel.disableMarker();
				switch (armorStatsPanel.getMarkerPosition()[1]) {
					case 0:
						secondaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 7);
						break;
					case 1:
						secondaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 8);
						break;
					case 2:
						secondaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 9);
						break;
					case 3:
						secondaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 10);
						break;
					case 4:
						secondaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 11);
						break;
					case 5:
						secondaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 12);
						break;
				}

				lastPanelRight = secondaryStatsPanel;

				return true;
			};
			
			armorStatsPanel.outOfBoundsTop = delegate() {
				armorStatsPanel.disableMarker();
				specialAbilityPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.DefaultPosition, 0, 0);
				lastPanelRight = specialAbilityPanel;
				return true;
			};
			
			secondaryStatsPanel.init(this, ownerPlayerController);
			
			// Inverse of the primary and armour mappings: secondary rows 0–5 go to the same
			// primary row, row 6 to the special ability, and rows 7–12 to armour row r − 7. It
			// also records the new lastPanelRight.
			secondaryStatsPanel.outOfBoundsLeft = delegate() {
				secondaryStatsPanel.disableMarker();
				switch (secondaryStatsPanel.getMarkerPosition()[1]) {
					case 0:
						primaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 0);
						lastPanelRight = primaryStatsPanel;
						break;
					case 1:
						primaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 1);
						lastPanelRight = primaryStatsPanel;
						break;
					case 2:
						primaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 2);
						lastPanelRight = primaryStatsPanel;
						break;
					case 3:
						primaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 3);
						lastPanelRight = primaryStatsPanel;
						break;
					case 4:
						primaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 4);
						lastPanelRight = primaryStatsPanel;
						break;
					case 5:
						primaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 5);
						lastPanelRight = primaryStatsPanel;
						break;
					case 6:
						specialAbilityPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 0);
						lastPanelRight = specialAbilityPanel;
						break;
					case 7:
						armorStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 0);
						lastPanelRight = armorStatsPanel;
						break;
					case 8:
						armorStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 1);
						lastPanelRight = armorStatsPanel;
						break;
					case 9:
						armorStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 2);
						lastPanelRight = armorStatsPanel;
						break;
					case 10:
						armorStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 3);
						lastPanelRight = armorStatsPanel;
						break;
					case 11:
						armorStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 4);
						lastPanelRight = armorStatsPanel;
						break;
					case 12:
						armorStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 5);
						lastPanelRight = armorStatsPanel;
						break;
				}

				return true;
			};
			
			// Secondary rows pair up into one backpack row, capped at 5. For example, row 7 fails
			// the <=1, <=3 and <=5 tests and lands on backpack row 3, and rows 10 and up give row
			// 5.
			secondaryStatsPanel.outOfBoundsRight = delegate() {
				if (secondaryStatsPanel.getMarkerPosition()[1] <= 1) {
					secondaryStatsPanel.disableMarker();
					foreach(SCMInventoryPanel panel in backpackPanels) {
						panel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 0);
					}

					return true;
				} else if (secondaryStatsPanel.getMarkerPosition()[1] <= 3) {
					secondaryStatsPanel.disableMarker();
					foreach(SCMInventoryPanel panel in backpackPanels) {
						panel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 1);
					}

					return true;
				} else if (secondaryStatsPanel.getMarkerPosition()[1] <= 5) {
					secondaryStatsPanel.disableMarker();
					foreach(SCMInventoryPanel panel in backpackPanels) {
						panel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 2);
					}

					return true;
				} else if (secondaryStatsPanel.getMarkerPosition()[1] <= 7) {
					secondaryStatsPanel.disableMarker();
					foreach(SCMInventoryPanel panel in backpackPanels) {
						panel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 3);
					}

					return true;
				} else if (secondaryStatsPanel.getMarkerPosition()[1] <= 9) {
					secondaryStatsPanel.disableMarker();
					foreach(SCMInventoryPanel panel in backpackPanels) {
						panel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 4);
					}

					return true;
				}

				secondaryStatsPanel.disableMarker();
				foreach(SCMInventoryPanel panel in backpackPanels) {
					panel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 5);
				}

				return true;
			};
			
			specialAbilityPanel.init(this, ownerPlayerController);
			
			// Up goes to primary row 5, down to armour at its default, right to secondary row 6
			// (which maps back here) and left to backpack row 3.
			specialAbilityPanel.outOfBoundsTop = delegate() {
				specialAbilityPanel.disableMarker();
				primaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 5);
				lastPanelRight = primaryStatsPanel;
				return true;
			};

			specialAbilityPanel.outOfBoundsBottom = delegate() {
				specialAbilityPanel.disableMarker();
				armorStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.DefaultPosition, 0, 0);
				lastPanelRight = armorStatsPanel;
				return true;
			};

			specialAbilityPanel.outOfBoundsRight = delegate() {
				specialAbilityPanel.disableMarker();
				secondaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 6);
				lastPanelRight = secondaryStatsPanel;
				return true;
			};

			specialAbilityPanel.outOfBoundsLeft = delegate() {
				specialAbilityPanel.disableMarker();
				foreach(SCMInventoryPanel panel in backpackPanels) {
					panel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 5, 3);
				}

				return true;
			};

			// The effects sheet only has side exits, both to backpack row 0, using first
			// coordinate 5 on the left and 0 on the right.
			effectSheetPanel.init(this, ownerPlayerController);
			effectSheetPanel.outOfBoundsLeft = delegate() {
				effectSheetPanel.disableMarker();
				foreach(SCMInventoryPanel panel in backpackPanels) {
					panel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 5, 0);
				}

				return true;
			};

			effectSheetPanel.outOfBoundsRight = delegate() {
				effectSheetPanel.disableMarker();
				foreach(SCMInventoryPanel panel in backpackPanels) {
					panel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.NewPosition, 0, 0);
				}

				return true;
			};
		}

		// Enable the marker on the only non-disabled panel
		backpackPanels[0].enableMarker(SCMMarkerPanel.MarkerPositionEnabling.DefaultPosition, 0, 0);

		// Stash mode hides the character, stats and effects views and opens straight on the stash
		// page. enableStashSheet hands the marker over only if lastPanelRight, reset to equipPanel
		// above, holds it.
		if (inventoryOpenMode == InventoryModes.Stash) {
			classBar.SetActive(false);
			characterSheetEquipSide.SetActive(false);
			characterSheetPortraitSide.SetActive(false);
			characterArmorSheetSide.SetActive(false);
			characterArmorBgSide.SetActive(false);

			statsSheet.transform.parent.gameObject.SetActive(false);
			effectSheetPanel.transform.parent.parent.gameObject.SetActive(false);

			rightTitle.text = CatalogManager.Self["MENU_CHARACTER_SHEET_STASH"];

			stashPanel.transform.parent.gameObject.SetActive(true);
			enableStashSheet();
		} else {
			classBar.SetActive(true);
			characterSheetEquipSide.SetActive(true);
			characterSheetPortraitSide.SetActive(true);
			characterArmorSheetSide.SetActive(true);
			characterArmorBgSide.SetActive(true);

			statsSheet.transform.parent.gameObject.SetActive(false);
			effectSheetPanel.transform.parent.parent.gameObject.SetActive(false);
			stashPanel.transform.parent.gameObject.SetActive(false);

			enableCharacterSheet();
			charArmorSheet.fillStatSheet("PlayerMainArmors", gameUnit, true, false);
			charAttackSheet.fillStatSheet("PlayerMainAttacks", gameUnit, true, false);
			characterClassPower.text = gameUnit[10000][60].asInt.ToString();
			setHealth(ownerPlayerController.healthPoints, ownerPlayerController.maxHealthPoints);
			setMana(ownerPlayerController.manaPoints, ownerPlayerController.maxManaPoints);
			className.text = CatalogManager.Self[SelectPlayerGui2.getCharacterClassName(ownerPlayerEntity.playerController.connector.gameUnit.gameUnitName) + "_NAME"];
			rightTitle.text = ownerPlayerController.connector.gameUnit.getStoryName(false);
		}
	}

	/// <summary>
	/// Runs each frame while the screen is active: it refreshes currency, handles at most one page
	/// button per frame (left is checked first), then refreshes the sheet for the resulting page.
	/// </summary>
	void Update() {
		moneyLabel.text = ownerPlayerController.money.ToString();
		biscuitsLabel.text = PlayerController.globalDogCoins.ToString();

		// Left cycles Character to Stash (stash mode) or Effects, Stash to Effects, Stats to
		// Character, and Effects to Stats. Each case hides the old view before the enable call
		// shows the new one.
		if (ownerInputPlayer.GetButtonDown("Menu Pages Left")) {
			EvilAudioManager.Self.PlaySFX("GLOBAL", "toggleInventoryPanel", EvilAudioManager.LoopType.NoLoop);
			switch (rightPanelState) {
				case RightPanelState.Stash:
					stashPanel.transform.parent.gameObject.SetActive(false);
					classBar.SetActive(true);
					characterSheetEquipSide.SetActive(true);
					characterSheetPortraitSide.SetActive(true);
					characterArmorSheetSide.SetActive(true);
					characterArmorBgSide.SetActive(true);
					enableEffectsSheet();
					break;
				case RightPanelState.Character:
					if (inventoryOpenMode == InventoryModes.Stash) {
						classBar.SetActive(false);
						characterSheetEquipSide.SetActive(false);
						characterSheetPortraitSide.SetActive(false);
						characterArmorSheetSide.SetActive(false);
						characterArmorBgSide.SetActive(false);
						enableStashSheet();
					} else {
						enableEffectsSheet();
					}
					break;
				case RightPanelState.Stats:
					statsSheet.transform.parent.gameObject.SetActive(false);
					enableCharacterSheet();
					break;
				case RightPanelState.Effects:
					effectSheetPanel.transform.parent.parent.gameObject.SetActive(false);
					enableStatsSheet();
					break;
			}
		} else if (ownerInputPlayer.GetButtonDown("Menu Pages Right")) {
			EvilAudioManager.Self.PlaySFX("GLOBAL", "toggleInventoryPanel", EvilAudioManager.LoopType.NoLoop);
			switch (rightPanelState) {
				case RightPanelState.Character:
					enableStatsSheet();
					break;
				case RightPanelState.Stats:
					statsSheet.transform.parent.gameObject.SetActive(false);
					enableEffectsSheet();
					break;
				case RightPanelState.Effects:
					effectSheetPanel.transform.parent.parent.gameObject.SetActive(false);
					if (inventoryOpenMode == InventoryModes.Stash) {
						classBar.SetActive(false);
						characterSheetEquipSide.SetActive(false);
						characterSheetPortraitSide.SetActive(false);
						characterArmorSheetSide.SetActive(false);
						characterArmorBgSide.SetActive(false);
						enableStashSheet();
					} else {
						enableCharacterSheet();
					}
					break;
				case RightPanelState.Stash:
					stashPanel.transform.parent.gameObject.SetActive(false);
					classBar.SetActive(true);
					characterSheetEquipSide.SetActive(true);
					characterSheetPortraitSide.SetActive(true);
					characterArmorSheetSide.SetActive(true);
					characterArmorBgSide.SetActive(true);
					enableCharacterSheet();
					break;
			}
		}

		// The visible sheet is rebuilt every frame, so stat, health and effect changes show
		// without reopening.
		switch (rightPanelState) {
			case RightPanelState.Character:
				charArmorSheet.fillStatSheet("PlayerMainArmors", gameUnit, true, charArmorSheetNames);
				charArmorSheetNames = false;
				charAttackSheet.fillStatSheet("PlayerMainAttacks", gameUnit, true, false);
				characterClassPower.text = gameUnit[10000][60].asInt.ToString();
				setHealth(ownerPlayerController.healthPoints, ownerPlayerController.maxHealthPoints);
				setMana(ownerPlayerController.manaPoints, ownerPlayerController.maxManaPoints);
				className.text = CatalogManager.Self[SelectPlayerGui2.getCharacterClassName(ownerPlayerEntity.playerController.connector.gameUnit.gameUnitName) + "_NAME"];
				rightTitle.text = ownerPlayerController.connector.gameUnit.getStoryName(false);
				break;
			case RightPanelState.Stats:
				statsSheet.fillStatSheet("PlayerDeep3", gameUnit, false, statsSheetNames);
				statsSheetNames = false;

				specialAbilityPanel.setLabel();
			
				rightTitle.text = CatalogManager.Self["MENU_CHARACTER_SHEET_STATS"];
				break;
			case RightPanelState.Effects:
				effectSheetPanel.fillSheet(gameUnit);
				rightTitle.text = CatalogManager.Self["MENU_CHARACTER_SHEET_EFFECTS"];
				break;
			case RightPanelState.Stash:
				rightTitle.text = CatalogManager.Self["MENU_CHARACTER_SHEET_STASH"];
				break;
		}
	}

	/// <summary>
	/// Sets the character page and, if a right-side panel held the marker, moves it to the
	/// equipment panel's default position. It does not show or hide any views.
	/// </summary>
	void resetToCharacterSheet() {
		rightPanelState = RightPanelState.Character;
		if (lastPanelRight.isMarkerEnabled()) {
			lastPanelRight.disableMarker();
			equipPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.DefaultPosition, 0, 0);
		}
		lastPanelRight = equipPanel;
	}

	/// <summary>
	/// Showing the character views is left to the caller, which toggles them beside this call.
	/// </summary>
	void enableCharacterSheet() {
		rightPanelState = RightPanelState.Character;
		if (lastPanelRight.isMarkerEnabled()) {
			lastPanelRight.disableMarker();
			equipPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.DefaultPosition, 0, 0);
		}
		lastPanelRight = equipPanel;
	}

	/// <summary>
	/// Each enable*Sheet method sets rightPanelState, moves the marker only when the old right-side
	/// panel held it, so a marker in the backpack stays put, and records the new panel.
	/// </summary>
	void enableStatsSheet() {
		rightPanelState = RightPanelState.Stats;
		if (lastPanelRight.isMarkerEnabled()) {
			lastPanelRight.disableMarker();
			primaryStatsPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.DefaultPosition, 0, 0);
		}
		lastPanelRight = primaryStatsPanel;
		statsSheet.transform.parent.gameObject.SetActive(true);
	}

	void enableEffectsSheet() {
		rightPanelState = RightPanelState.Effects;
		if (lastPanelRight.isMarkerEnabled()) {
			lastPanelRight.disableMarker();
			effectSheetPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.DefaultPosition, 0, 0);
		}
		lastPanelRight = effectSheetPanel;
		effectSheetPanel.transform.parent.parent.gameObject.SetActive(true);
	}

	/// <summary>
	/// Activates the stash container; the character views are hidden by the caller.
	/// </summary>
	void enableStashSheet() {
		rightPanelState = RightPanelState.Stash;
		if (lastPanelRight.isMarkerEnabled()) {
			lastPanelRight.disableMarker();
			stashPanel.enableMarker(SCMMarkerPanel.MarkerPositionEnabling.DefaultPosition, 0, 0);
		}
		lastPanelRight = stashPanel;

		stashPanel.transform.parent.gameObject.SetActive(true);
	}

	/// <summary>
	/// Refreshes selection on every backpack panel and on the right-side panels of the current page
	/// only; the effects page refreshes none.
	/// </summary>
	public void updateSelection() {
		foreach(SCMInventoryPanel panel in backpackPanels) {
			panel.updateSelection();
		}

		switch(rightPanelState) {
			case RightPanelState.Character:
				equipPanel.updateSelection();
				beltPanel.updateSelection();
				armorCharPanel.updateSelection();
				break;
			case RightPanelState.Stats:
				primaryStatsPanel.updateSelection();
				armorStatsPanel.updateSelection();
				secondaryStatsPanel.updateSelection();
				break;
			case RightPanelState.Effects:
				break;
			case RightPanelState.Stash:
				stashPanel.updateSelection();
				break;
		}
	}

	/// <summary>
	/// The tab GameObject's name must be a numeric index into backpackPanels. A non-numeric name
	/// makes int.Parse throw, and an index past the array throws on access.
	/// </summary>
	public void onSelectTab(GameObject tab) {
		int tabNameInt = int.Parse(tab.name);

		// Hides every tab and then shows the chosen one, so exactly one backpack panel stays
		// active.
		foreach(SCMInventoryPanel panel in backpackPanels) panel.gameObject.SetActive(false);
		backpackPanels[tabNameInt].gameObject.SetActive(true);
	}

	/// <summary>
	/// Each backpack panel is briefly activated for its teardown, and its previous active flag is
	/// restored so the selected tab survives.
	/// </summary>
	void OnDestroy() {
		foreach(SCMInventoryPanel panel in backpackPanels) {
			bool wasActive = panel.gameObject.activeSelf;
			panel.gameObject.SetActive(true);
			panel.OnDestroy();
			panel.gameObject.SetActive(wasActive);
		}

		equipPanel.OnDestroy();
		beltPanel.OnDestroy();
		stashPanel.OnDestroy();
	}

	/// <summary>
	/// Rebuilds the perk text from scratch by appending one icon string per perk, leaving it empty
	/// when the unit has no perks.
	/// </summary>
	void updateCharSheetPerks() {
		charSheetPerks.text = "";
		foreach(Perk perk in gameUnit.getAllPerks()) {
			charSheetPerks.text += PerkBarManager.getPerkIconsString(perk, true);
		}
	}
}
