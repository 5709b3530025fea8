/*
 * Quest log screen kept as one reused instance. create loads the prefab once, activates it, lists
 * started quests and then completed ones, restores the last selected quest by id and draws the
 * page. Quests are shown a page at a time on the questLines sprites, with selection as an absolute
 * list index. Update turns menu axes into line moves or focus on the solution button.
 * UnlockSolution buys a step's solution through a confirmation box that blocks input while it is
 * open.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestLogInterface : GameInterface {
	/// <summary>
	/// Line and text colours for one quest type; GetLineColor returns the first entry matching a
	/// type.
	/// </summary>
	[System.Serializable]
	public class LineColor {
		public QuestManager.QuestType type;
		public Color color;
		public Color textColor;
	}
	
	public Color disabledLine;
	public Color completedLine;
	public Color disabledLineText;
	public Color completedLineText;
	/// <summary>
	/// Index 0 colours the arrow sprite and index 1 its first child sprite.
	/// </summary>
	public Color[] scrollArrowEnabledColor;
	public Color[] scrollArrowDisabledColor;
	
	public LineColor[] colors;
	
	public UISprite[] questLines;
	public UIWidget marker;
	
	public UILabel questCountLabel;
	public UILabel descriptionLabel;
	public UILabel nameLabel;
	public UILabel stepCountLabel;
	
	public GameObject completedButton;
	public GameObject noSolutionButton;
	public GameObject solutionVisibleButton;
	
	public QuestLogScrollButton topArrow;
	public QuestLogScrollButton bottomArrow;
	public QuestLogSolutionButton solutionButton;
	
	private List<Quest> quests = new List<Quest>();
	/// <summary>
	/// Id of the quest selected at the last close, used to restore the selection on the next
	/// create.
	/// </summary>
	private string lastSelection;
	/// <summary>
	/// Absolute index into quests, not into questLines. It may point past the list when a blank
	/// line is clicked.
	/// </summary>
	private int selection;
	private bool solutionbuttonSelected;
	/// <summary>
	/// Becomes true only when both axes are back near zero, so holding a stick moves one step.
	/// </summary>
	private bool keyReleased;
	/// <summary>
	/// Time of the last selection change; after one second the selected quest's dirty flags are
	/// cleared.
	/// </summary>
	private float lastSelectionChange;
	
	/// <summary>
	/// True while the buy-solution confirmation box is open; Update and UnlockSolution do nothing
	/// then.
	/// </summary>
	private bool confirmBox;
	
	public LineColor GetLineColor(QuestManager.QuestType questType) {
		foreach (LineColor lineColor in colors) {
			if (lineColor.type == questType) {
				return lineColor;
			}
		}
		
		return null;
	}
	
	public static QuestLogInterface self = null;
	/// <summary>
	/// Instantiates the prefab once and keeps it inactive until create.
	/// </summary>
	public static void cachePrefab() {
		if (self != null) return;
		self = UnityEngine.Object.Instantiate(Resources.Load("GuiPrefabs/QuestLogInterface") as GameObject).GetComponent<QuestLogInterface>();
		self.gameObject.SetActive(false);
	}
	
	public static QuestLogInterface create(GamePlayManager.PlayerEntity ownerPlayerEntity) {
		if (self == null) {
			cachePrefab();
		}
		
		self.gameObject.SetActive(true);
		self.ownerPlayerEntity = ownerPlayerEntity;
		self.interfaceType = GameInterfaceTypes.QuestLog;
		
		self.initialize();
		GameInterface.isInterfaceOpen = true;
		
		// initialize has already rebuilt quests, so the stored id is looked up in the fresh list.
		// If the id is gone, the selection stays 0.
		self.selection = 0;
		if (self.lastSelection != null) {
			for (int i = 0; i < self.quests.Count; i++) {
				if (self.quests[i].id == self.lastSelection) {
					self.selection = i;
					break;
				}
			}
		}
		
		self.lastSelectionChange = Time.time;
		
		self.UpdateLines();
		
		return self;
	}
	
	public override void closeInterface() {
		base.closeInterface();
		self.gameObject.SetActive(false);
		
		// Only a selection above 0 stores an id. A selection of 0, or one past the list, stores
		// null, and create then starts at 0.
		if (selection > 0 && selection < quests.Count) {
			lastSelection = quests[selection].id;
		} else {
			lastSelection = null;
		}
	}
	
	void initialize() {
		quests.Clear();
		
		quests.AddRange(QuestManager.Self.GetStartedQuests(true));
		Quest[] completedQuests = QuestManager.Self.GetCompletedQuests(true);
		quests.AddRange(completedQuests);
		UpdateLines();
		
		// The up arrow moves the selection by -1 and the down arrow by +1.
		topArrow.Init(this, -1);
		bottomArrow.Init(this, 1);
	}
	
	void UpdateLines() {
		// With 5 lines and selection 7, page is 1; for 12 quests the counter reads 2/3.
		int page = (int)(selection / questLines.Length);
		
		if (quests.Count > 0)
			questCountLabel.text = (page+1) + "/" + Mathf.CeilToInt((float)quests.Count/(float)questLines.Length);
		else
			questCountLabel.text = string.Empty;
		
		// The down arrow is lit while a later page exists. For 12 quests (12-1)/5 is 2, so pages 0
		// and 1 light it. With no quests (-1)/5 truncates to 0, so the arrow stays dim.
		if (page < (quests.Count-1) / questLines.Length) {
			bottomArrow.GetComponent<UISprite>().color = scrollArrowEnabledColor[0];
			bottomArrow.transform.GetChild(0).GetComponent<UISprite>().color = scrollArrowEnabledColor[1];
		} else {
			bottomArrow.GetComponent<UISprite>().color = scrollArrowDisabledColor[0];
			bottomArrow.transform.GetChild(0).GetComponent<UISprite>().color = scrollArrowDisabledColor[1];
		}
		
		if (page > 0) {
			topArrow.GetComponent<UISprite>().color = scrollArrowEnabledColor[0];
			topArrow.transform.GetChild(0).GetComponent<UISprite>().color = scrollArrowEnabledColor[1];
		} else {
			topArrow.GetComponent<UISprite>().color = scrollArrowDisabledColor[0];
			topArrow.transform.GetChild(0).GetComponent<UISprite>().color = scrollArrowDisabledColor[1];
		}
		
		for (int i = 0; i < questLines.Length; i++) {
			int questIndex = page * questLines.Length + i;
			// Each line's button gets the absolute quest index it shows, even when that index is
			// past the list.
			questLines[i].GetComponent<QuestLogButton>().Init(this, questIndex);
			UILabel questLabel = questLines[i].GetComponentInChildren<UILabel>();
			if (questIndex >= quests.Count) {
				questLines[i].color = disabledLine;
				questLabel.color = disabledLineText;
				questLabel.text = string.Empty;
				// Each line needs children named "dirty" and "complete" that hold UISprites.
				questLines[i].transform.Find("dirty").GetComponent<UISprite>().alpha = 0;
				questLines[i].transform.Find("complete").GetComponent<UISprite>().alpha = 0;
			} else {
				Quest quest = quests[questIndex];
				
				questLabel.text = quest.name;
				if (quest.isCompleted) {
					questLines[i].color = completedLine;
					questLabel.color = completedLineText;
				} else {
					// Quest types with no colour entry get a white line and white text.
					QuestLogInterface.LineColor lineColor = GetLineColor(quests[questIndex].questType);
					if (lineColor != null) {
						questLines[i].color = lineColor.color;
						questLines[i].GetComponentInChildren<UILabel>().color = lineColor.textColor;
					} else {
						questLines[i].color = Color.white;
						questLines[i].GetComponentInChildren<UILabel>().color = Color.white;
					}
				}
				
				// The dirty mark shows while the quest is modified or dirty. Update clears both
				// flags once the quest has stayed selected for over a second.
				if (quest.modified || quest.dirty) {
					questLines[i].transform.Find("dirty").GetComponent<UISprite>().alpha = 1;
				} else {
					questLines[i].transform.Find("dirty").GetComponent<UISprite>().alpha = 0;
				}
				
				if (quest.isCompleted) {
					questLines[i].transform.Find("complete").GetComponent<UISprite>().alpha = 1;
				} else {
					questLines[i].transform.Find("complete").GetComponent<UISprite>().alpha = 0;
				}
			}
		}
		
		UpdateMarker();
	}
	
	void UpdateMarker() {
		int localSelection = (int)(selection % questLines.Length);
		
		// The marker moves to the line at the selection's position within its page.
		marker.transform.position = questLines[localSelection].transform.position;
		
		if (solutionButton != null) {
			solutionButton.SetMarker(solutionbuttonSelected);
		}
		
		if (selection < quests.Count) {
			nameLabel.text = quests[selection].name;
			
			stepCountLabel.text = quests[selection].currentStep + "/" + quests[selection].steps.Length;
			
			// NGUI colour markup. The solution text is appended only after the current step's
			// solution has been paid.
			string descriptionText = "[ffebae]$description[-]";
			string solutionText = "\n[hr]\n[FF3333]" + CatalogManager.get("QUESTLOG_SOLUTION_HEADER") + "[-]\n[88788b]$solution[-]";
			descriptionLabel.text = descriptionText.Replace("$description", quests[selection].GetCurrentStep().description);
			if (quests[selection].GetCurrentStep().paidSolution) {
				descriptionLabel.text += solutionText.Replace("$solution", quests[selection].GetCurrentStep().solution);
			}
			
			// Completed quests show the completed button. Otherwise, a step with a paid solution
			// shows the solution-visible mark, and an unpaid one hands the quest to the solution
			// button. A step without a solution shows the no-solution mark.
			if (quests[selection].isCompleted) {
				completedButton.SetActive(true);
				if (solutionButton != null) {
					solutionButton.Init(this, null);
					noSolutionButton.SetActive(false);
					solutionVisibleButton.SetActive(false);
				}
			} else {
				completedButton.SetActive(false);
				if (quests[selection].GetCurrentStep().haveSolution) {
					if (quests[selection].GetCurrentStep().paidSolution) {
						if (solutionButton != null) {
							solutionButton.Init(this, null);
							noSolutionButton.SetActive(false);
							solutionVisibleButton.SetActive(true);
						}
					} else {
						if (solutionButton != null) {
							solutionButton.Init(this, quests[selection]);
							noSolutionButton.SetActive(false);
							solutionVisibleButton.SetActive(false);
						}
					}
				} else {
					if (solutionButton != null) {
						solutionButton.Init(this, null);
						noSolutionButton.SetActive(true);
						solutionVisibleButton.SetActive(false);
					}
				}
			}
		} else {
			nameLabel.text = string.Empty;
			stepCountLabel.text = string.Empty;
			descriptionLabel.text = string.Empty;
			
			if (solutionButton != null) {
				solutionButton.Init(this, null);
				noSolutionButton.SetActive(false);
				solutionVisibleButton.SetActive(false);
			}
			
			completedButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// Closing is confirmed at once, with no prompt.
	/// </summary>
	public override bool closeCalled(bool usedGenericCancel, OnCloseResponse onCloseConfirmed, OnCloseResponse oncloseAborted = null)
	{
		if (onCloseConfirmed != null) onCloseConfirmed();
		return true;
	}
	
	void Update() {
		if (confirmBox) return;
		
		float xAxis = ownerPlayerController.inputPlayer.GetAxis("Menu Horizontal");
		float yAxis = ownerPlayerController.inputPlayer.GetAxis("Menu Vertical");
		
		// Horizontal input wins over vertical in the same frame. Right moves focus to the solution
		// button when quests exist, the current step has a solution and the button exists. Left
		// returns focus to the list.
		if (Mathf.Abs(xAxis) > 0.5f) {
			// Horizontal
			if (keyReleased) {
				if (xAxis > 0) {
					if (quests.Count > 0 && !solutionbuttonSelected && quests[selection].GetCurrentStep().haveSolution && solutionButton != null) {
						solutionbuttonSelected = true;
					}
				} else {
					if (solutionbuttonSelected) {
						solutionbuttonSelected = false;
					}
				}
				
				UpdateMarker();
			}
			
			keyReleased = false;
		} else if (Mathf.Abs(yAxis) > 0.5f) {
			// Vertical
			if (!solutionbuttonSelected && keyReleased) {
				// Stick down (negative) moves to the next quest and stick up to the previous one;
				// both are ignored while the solution button has focus.
				if (yAxis < 0) {
					MoveSelection(1);
				} else {
					MoveSelection(-1);
				}
			}
			
			keyReleased = false;
		} else {
			keyReleased = true;
		}
		
		// Once the selection has stayed put for over a second, the quest counts as seen: its flags
		// are cleared and the lines redrawn.
		if (Time.time - lastSelectionChange > 1 && selection < quests.Count) {
			if (quests[selection].dirty || quests[selection].modified) {
				quests[selection].dirty = false;
				quests[selection].modified = false;
				UpdateLines();
				UpdateMarker();
			}
		}
	}
	
	/// <summary>
	/// Redraws all lines only on a page change. For example, with 5 lines, moving from 4 to 5 goes
	/// from page 0 to page 1.
	/// </summary>
	public void SetSelection(int newSelection) {
		lastSelectionChange = Time.time;
		
		int oldPage = selection / questLines.Length;
		
		selection = newSelection;
		UpdateMarker();
		
		if (newSelection / questLines.Length != oldPage) {
			UpdateLines();
		}
	}

	/// <summary>
	/// Clamps to the list, so moving past the last quest stays on it, and an empty list keeps 0.
	/// </summary>
	public void MoveSelection(int direction) {
		lastSelectionChange = Time.time;
		
		int newSelection = selection;
		newSelection += direction;
		if (quests.Count == 0) {
			newSelection = 0;
		} else {
			newSelection = Mathf.Clamp(newSelection, 0, quests.Count - 1);
		}
		
		SetSelection(newSelection);
	}
	
	/// <summary>
	/// Needs focus on the solution button, an unpaid current step and enough globalSalami before it
	/// opens the confirmation box.
	/// </summary>
	public void UnlockSolution() {
		if (confirmBox) { return; }
		
		if (!solutionbuttonSelected) return;
		int payAmount = quests[selection].solutionCost;
		if (selection >= quests.Count) return;
		if (quests[selection].GetCurrentStep().paidSolution) return; // we've already paid for it
		if (PlayerController.globalSalami < payAmount) return; // we don't have enough salami

		confirmBox = true;
		
		AreYouSureBoxGui.create(
			delegate (GameObject sender2) {
				// Confirm pays, marks the step paid, returns focus to the list and redraws.
				PlayerController.globalSalami -= payAmount;
				quests[selection].GetCurrentStep().paidSolution = true;
				solutionbuttonSelected = false;
				
				UpdateMarker();
				UpdateLines();
				
				confirmBox = false;
			},
			delegate (GameObject sender2) {
				// Cancel plays the cancel sound and keeps focus on the solution button.
				EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);
				solutionbuttonSelected = true;
				
				confirmBox = false;
				
				UpdateMarker();
				UpdateLines();
			},
			ownerPlayerEntity,
			"BeliefAreYouSureGui",
			null,
			CatalogManager.Self["MENU_YES"],
			CatalogManager.Self["MENU_NO"],
			CatalogManager.Self["UNAPPLIED_BELIEF_POINTS"]);
	}
}
