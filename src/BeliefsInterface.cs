/*
 * Runs the belief-tree screen as one cached instance: it shows point totals, switches between tree
 * panels and lets the player mark leaves as pending before committing or discarding them. Spending
 * is tracked in the static cachedUnspentDogPoints, which initialize seeds from the save. Whenever
 * the cache differs from the saved value there are unapplied points, and this drives the
 * apply/revert bar and the confirm box on close. applyPoints makes pending leaves Acquired,
 * registers their perks, saves each changed tree and writes the points back; the revert methods
 * restore leaves to savedState. Only Known trees open.
 */
using System;
using UnityEngine;

public class BeliefsInterface : GameInterface
{
	public static BeliefsInterface self = null;
	/// <summary>
	/// Working copy of unspent points while the screen is open; it is compared with the saved value
	/// to detect unapplied spending.
	/// </summary>
	public static int cachedUnspentDogPoints;
	private bool _exitBoxOpen = false;

	//Page/Tree selections
	public static int currentOpenTree = 0;

	//GUI
	public GameObject youKnowNothingBanner;

	public GameObject turnPageLeft;
	public GameObject turnPageRight;
	public UILabel turnPageLeftLabel;
	public UILabel turnPageRightLabel;

	public BeliefTreeButtonBehaviour[] beliefTreeButtons;
	public GameObject[] beliefTreesBgs;
	public BeliefTreePanel[] beliefTrees;

	public BeliefApplyRevertGui revertApplyGui;
	public UILabel treeInfoLeft;
	public UILabel treeInfoRight;
	public UILabel levelPoints;
	public UILabel unspentPoints;
	public UILabel questPoints;
	public UILabel flaskPoints;

	/// <summary>
	/// Instantiates the prefab only while no instance exists and leaves it inactive until create
	/// shows it.
	/// </summary>
	public static void cachePrefab()
	{
		if (BeliefsInterface.self != null)
		{
			return;
		}
		BeliefsInterface.self = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("GuiPrefabs/BeliefsInterface"))).GetComponent<BeliefsInterface>();
		BeliefsInterface.self.gameObject.SetActive(false);
	}

	/// <summary>
	/// Reuses the cached instance; ownerPlayerEntity is set before initialize because initialize
	/// reads its input mode and uses it for localised prompts.
	/// </summary>
	public static BeliefsInterface create(GamePlayManager.PlayerEntity ownerPlayerEntity)
	{
		if (self == null)
		{
			cachePrefab();
		}

		self.gameObject.SetActive(true);
		self.ownerPlayerEntity = ownerPlayerEntity;
		self.interfaceType = GameInterfaceTypes.Beliefs;
		self.initialize();

		BeliefsInterface.isInterfaceOpen = true;

		return self;
	}

	public override void closeInterface()
	{
		base.closeInterface();
		// Hides the instance instead of destroying it, so the cached copy is reused on the next
		// open.
		self.gameObject.SetActive(false);
	}

	private void initialize()
	{
		// Re-reading the save here drops any unapplied spending from an earlier opening.
		cachedUnspentDogPoints = TorletraProfileSavegame.getUnspentDogPoints();

		revertApplyGui.gameObject.SetActive(false);

		if (ownerPlayerEntity.playerController.isUsingKeyboard)
		{
			turnPageLeft.gameObject.SetActive(false);
			turnPageRight.gameObject.SetActive(false);
		}
		else
		{
			turnPageLeft.gameObject.SetActive(true);
			turnPageRight.gameObject.SetActive(true);
			turnPageLeftLabel.text = CatalogManager.Self["TURN_PAGE_LEFT", ownerPlayerEntity];
			turnPageRightLabel.text = CatalogManager.Self["TURN_PAGE_RIGHT", ownerPlayerEntity];
		}

		levelPoints.text = CatalogManager.Self["LEVEL_POINTS"] + "\n" + TorletraProfileSavegame.getDogPointsFromLevel() + " / " + GameOptions.Self.maxDogPointsFromLevels;
		questPoints.text = CatalogManager.Self["KNOWLEDGE_POINTS"] + "\n" + TorletraProfileSavegame.getDogPointsFromKnowledge() + " / " + GameOptions.Self.maxDogPointsFromKnowlede;
		flaskPoints.text = CatalogManager.Self["MUSEUM_POINTS"] + "\n" + TorletraProfileSavegame.getDogPointsFromCollection() + " / " + GameOptions.Self.maxDogPointsFromCollection;

		unspentPoints.text = "[FFCC00]" + cachedUnspentDogPoints + "[-]";

		// An Unknown tree 0 means no beliefs are known yet: all buttons show as unknown and the
		// method returns before any panel is initialised.
		if (BeliefTreeManager.savedBeliefTrees[0].currentTreeState == BeliefTreeState.Unknown)
		{
			treeInfoLeft.text = "???";
			treeInfoRight.text = "???";
			youKnowNothingBanner.SetActive(true);

			for (int i = 0; i < beliefTrees.Length; i++)
			{
				beliefTreeButtons[i].setUnknown();
			}

			return;
		}
		else
		{
			youKnowNothingBanner.SetActive(false);

			if (BeliefTreeManager.savedBeliefTrees[currentOpenTree].currentTreeState == BeliefTreeState.Unknown)
			{
				// Falls back to tree 0 when the remembered tree is not known.
				currentOpenTree = 0;
			}
		}

		treeInfoLeft.text = CatalogManager.Self["Belief_Title_" + currentOpenTree + "_L"];
		treeInfoRight.text = CatalogManager.Self["Belief_Title_" + currentOpenTree + "_R"];

		for (int i = 0; i < beliefTrees.Length; i++)
		{
			beliefTrees[i].init(ownerPlayerController, BeliefTreeManager.savedBeliefTrees[i]);

			beliefTreeButtons[i].setOnClick(delegate(GameObject sender)
			{
				// The handler reads beliefNumber from the clicked button when the click happens;
				// the number is assigned just below.
				if (moveInTrees(sender.GetComponent<BeliefTreeButtonBehaviour>().beliefNumber))
				{
					EvilAudioManager.Self.PlaySFX("GLOBAL", "confirm", EvilAudioManager.LoopType.NoLoop);
				}
				else
				{
					EvilAudioManager.Self.PlaySFX("GLOBAL", "failed", EvilAudioManager.LoopType.NoLoop);
				}
			});
			beliefTreeButtons[i].beliefNumber = i;

			if (i == currentOpenTree)
			{
				beliefTreeButtons[i].toggleSelection(true);
				beliefTrees[i].gameObject.SetActive(true);
				beliefTreesBgs[i].SetActive(true);
				beliefTrees[i].enableMarker(SCMMarkerPanel.MarkerPositionEnabling.DefaultPosition);
			}
			else
			{
				if (BeliefTreeManager.savedBeliefTrees[i].currentTreeState == BeliefTreeState.Known)
				{
					beliefTreeButtons[i].toggleSelection(false);
				}
				else
				{
					beliefTreeButtons[i].setUnknown();
				}
				
				beliefTrees[i].gameObject.SetActive(false);
				beliefTreesBgs[i].SetActive(false);
				beliefTrees[i].disableMarker();
			}

			// Leaving a tree at the bottom moves focus to the apply/revert bar only when the bar
			// is showing; it returns true either way.
			beliefTrees[i].outOfBoundsBottom = delegate()
			{
				if (revertApplyGui.gameObject.activeSelf)
				{
					beliefTrees[currentOpenTree].disableMarker();
					revertApplyGui.masterSelector.enableSelector(false);
				}

				return true;
			};
		}

		revertApplyGui.initialize(delegate(GameObject sender)
		{
			applyPoints();
		}, delegate(GameObject sender)
		{
			revertAllPoints();
		}, ownerPlayerEntity);

		// The bar starts without focus; leaving it at the top hands the marker back to the open
		// tree.
		revertApplyGui.masterSelector.disableSelector(false, false);
		revertApplyGui.masterSelector.outOfBoundTop = delegate(UISelectButtonWithKeys selector)
		{
			revertApplyGui.masterSelector.disableSelector(false, false);
			beliefTrees[currentOpenTree].enableMarker(SCMMarkerPanel.MarkerPositionEnabling.DefaultPosition);
		};
	}

	/// <summary>
	/// A generic cancel while a pending leaf is selected only reverts that leaf and returns true
	/// without calling onCloseConfirmed. With unapplied points a confirm box opens and false is
	/// returned; otherwise everything is reverted and the close goes ahead.
	/// </summary>
	public override bool closeCalled(bool usedGenericCancel, OnCloseResponse onCloseConfirmed, OnCloseResponse oncloseAborted = null)
	{
		if (usedGenericCancel && BeliefTreeManager.savedBeliefTrees[0].currentTreeState != BeliefTreeState.Unknown)
		{
			BeliefTreeLeaf leaf = beliefTrees[currentOpenTree].selectedSlot.GetComponent<BeliefTreeLeaf>();

			if (beliefTrees[currentOpenTree].isMarkerEnabled() && leaf.currentState == BeliefTreeLeaf.LeafState.WaitingAcquisitionConfirm)
			{
				EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);
				revertPointsFromLeaf(leaf, true);

				return true;
			}
		}

		if (cachedUnspentDogPoints != TorletraProfileSavegame.getUnspentDogPoints())
		{
			exitBoxOpen = true;
			// Records whether the bar had focus so either answer can give it back.
			bool wasConfirmatorActive = revertApplyGui.masterSelector.disableSelector(false, false);

			AreYouSureBoxGui.create(delegate(GameObject sender)
			{
				EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);
				
				// Answering yes discards all unapplied choices before confirming the close.
				revertAllPoints();

				if (onCloseConfirmed != null)
				{
					onCloseConfirmed();
				}

				exitBoxOpen = false;

				if (wasConfirmatorActive)
				{
					revertApplyGui.masterSelector.enableSelector(false);
				}
			}, delegate(GameObject sender)
			{
				if (oncloseAborted != null)
				{
					oncloseAborted();
				}

				exitBoxOpen = false;

				if (wasConfirmatorActive)
				{
					revertApplyGui.masterSelector.enableSelector(false);
				}
			}, ownerPlayerEntity, "BeliefAreYouSureGui", null, CatalogManager.Self["MENU_YES"], CatalogManager.Self["MENU_NO"], CatalogManager.Self["UNAPPLIED_BELIEF_POINTS"]);

			return false;
		}

		// With nothing unapplied, reverting still resets any leaf states before closing.
		EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);
		revertAllPoints();

		exitBoxOpen = false;

		if (onCloseConfirmed != null)
		{
			onCloseConfirmed();
		}

		return true;
	}

	/// <summary>
	/// Refunds one point per reverted leaf and recurses into pending leaves this one unlocked, so
	/// each of those refunds too: reverting pending A that unlocked pending B refunds 2. The source
	/// leaf becomes Unlocked so it can be picked again; dependants return to savedState, and
	/// blocked neighbours cascade from theirs.
	/// </summary>
	public void revertPointsFromLeaf(BeliefTreeLeaf revertedLeaf, bool isRevertSource = false)
	{
		if (isRevertSource)
		{
			revertedLeaf.changeLeafState(BeliefTreeLeaf.LeafState.Unlocked, false);
		}
		else
		{
			revertedLeaf.changeLeafState(revertedLeaf.savedState, false);
		}

		cachedUnspentDogPoints++;
		revertedLeaf.myTreePanel.leavesWaitingForAcquisition.Remove(revertedLeaf);

		foreach (BeliefTreeLeaf leafsblocked in revertedLeaf.blockedByMe)
		{
			leafsblocked.changeLeafState(leafsblocked.savedState, true);
		}
		
		foreach (BeliefTreeLeaf leafUnlocked in revertedLeaf.unlockedByMe)
		{
			if (leafUnlocked.currentState == BeliefTreeLeaf.LeafState.WaitingAcquisitionConfirm)
			{
				revertPointsFromLeaf(leafUnlocked, false);
			}
			else
			{
				leafUnlocked.changeLeafState(leafUnlocked.savedState, false);
			}
		}

		// Hides the bar once no unapplied spending is left.
		if (cachedUnspentDogPoints == TorletraProfileSavegame.getUnspentDogPoints())
		{
			revertApplyGui.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Resets the cache to the saved value first, then restores every leaf of each tree that has
	/// pending leaves to savedState without chaining; returns whether any tree had pending leaves.
	/// </summary>
	private bool revertAllPoints()
	{
		cachedUnspentDogPoints = TorletraProfileSavegame.getUnspentDogPoints();
		bool returnval = false;

		for (int i = 0; i < beliefTrees.Length; i++)
		{
			if (beliefTrees[i].leavesWaitingForAcquisition.Count == 0)
			{
				continue;
			}

			returnval = true;

			BeliefTreeLeaf[] allLeaves = beliefTrees[i].GetComponentsInChildren<BeliefTreeLeaf>();
			foreach (BeliefTreeLeaf myLeaf in allLeaves)
			{
				myLeaf.changeLeafState(myLeaf.savedState, false);
			}

			beliefTrees[i].leavesWaitingForAcquisition.Clear();
		}

		if (cachedUnspentDogPoints == TorletraProfileSavegame.getUnspentDogPoints())
		{
			// With the cache matching the save, focus returns to the open tree through
			// outOfBoundTop and the bar is hidden.
			if (revertApplyGui.masterSelector.outOfBoundTop != null)
			{
				revertApplyGui.masterSelector.outOfBoundTop(null);
			}

			revertApplyGui.gameObject.SetActive(false);
		}

		return returnval;
	}

	/// <summary>
	/// Only trees with pending leaves are touched, and each is saved after its leaves become
	/// Acquired so the save holds the new states.
	/// </summary>
	private void applyPoints()
	{
		for (int i = 0; i < beliefTrees.Length; i++)
		{
			if (beliefTrees[i].leavesWaitingForAcquisition.Count == 0)
			{
				continue;
			}

			BeliefTreeLeaf[] allLeaves = beliefTrees[i].GetComponentsInChildren<BeliefTreeLeaf>();
			foreach (BeliefTreeLeaf myLeaf in allLeaves)
			{
				if (myLeaf.currentState == BeliefTreeLeaf.LeafState.WaitingAcquisitionConfirm)
				{
					myLeaf.changeLeafState(BeliefTreeLeaf.LeafState.Acquired, false);
					BeliefTreeManager.addRuntimePerk(myLeaf.perkApplied);
				}
			}

			beliefTrees[i].leavesWaitingForAcquisition.Clear();
			BeliefTreeManager.savedBeliefTrees[i].saveTree(beliefTrees[i]);
		}

		TorletraProfileSavegame.setUnspentDogPoints(cachedUnspentDogPoints, true);
		revertApplyGui.masterSelector.outOfBoundTop(null);
		revertApplyGui.gameObject.SetActive(false);
	}

	/// <summary>
	/// Setting it also turns input off on the open tree's panel while the confirm box is showing,
	/// and back on afterwards.
	/// </summary>
	private bool exitBoxOpen
	{
		get
		{
			return _exitBoxOpen;
		}
		set
		{
			_exitBoxOpen = value;

			beliefTrees[currentOpenTree].disablePanelInput = _exitBoxOpen;
		}
	}
	private void Update()
	{
		// While the confirm box is open, page turns and points label updates stop.
		if (exitBoxOpen)
		{
			return;
		}

		unspentPoints.text = "[FFCC00]" + cachedUnspentDogPoints + "[-]";
		if (ownerInputPlayer.GetButtonDown("Menu Pages Left"))
		{
			if (moveInTrees(false))
			{
				EvilAudioManager.Self.PlaySFX("GLOBAL", "toggleInventoryPanel", EvilAudioManager.LoopType.NoLoop);
			}
		}
		else if (ownerInputPlayer.GetButtonDown("Menu Pages Right"))
		{
			if (moveInTrees(true))
			{
				EvilAudioManager.Self.PlaySFX("GLOBAL", "toggleInventoryPanel", EvilAudioManager.LoopType.NoLoop);
			}
		}
	}

	/// <summary>
	/// Jumps straight to a tree only if it is Known. It returns whether the open tree changed, and
	/// the button handler uses that to choose the confirm or failed sound.
	/// </summary>
	private bool moveInTrees(int selectTree)
	{
		int previousTree = currentOpenTree;

		if (BeliefTreeManager.savedBeliefTrees[selectTree].currentTreeState == BeliefTreeState.Known)
		{
			currentOpenTree = selectTree;
		}

		bool returnval = previousTree != currentOpenTree;

		if (returnval)
		{
			treeInfoLeft.text = CatalogManager.Self["Belief_Title_" + currentOpenTree + "_L"];
			treeInfoRight.text = CatalogManager.Self["Belief_Title_" + currentOpenTree + "_R"];

			beliefTreeButtons[previousTree].toggleSelection(false);
			beliefTrees[previousTree].gameObject.SetActive(false);
			beliefTreesBgs[previousTree].SetActive(false);

			beliefTreeButtons[currentOpenTree].toggleSelection(true);
			beliefTrees[currentOpenTree].gameObject.SetActive(true);
			beliefTreesBgs[currentOpenTree].SetActive(true);

			// The marker moves only if it was on the tree being left, so focus on the apply bar
			// stays where it is.
			if (beliefTrees[previousTree].isMarkerEnabled())
			{
				beliefTrees[previousTree].disableMarker();
				beliefTrees[currentOpenTree].enableMarker(SCMMarkerPanel.MarkerPositionEnabling.DefaultPosition);
			}
		}

		return returnval;
	}

	/// <summary>
	/// Steps in the given direction with wraparound, skipping Unknown trees, and stops when it gets
	/// back to the start. For example, with 7 buttons, trees 0 and 3 known and tree 0 open, going
	/// left passes Unknown trees 6, 5 and 4 and opens tree 3.
	/// </summary>
	private bool moveInTrees(bool goRight)
	{
		int previousTree = currentOpenTree;

		if (goRight)
		{
			do
			{
				currentOpenTree++;
				if (currentOpenTree >= beliefTreeButtons.Length)
				{
					currentOpenTree = 0;
				}
			} while(BeliefTreeManager.savedBeliefTrees[currentOpenTree].currentTreeState == BeliefTreeState.Unknown && currentOpenTree != previousTree);
		}
		else
		{
			do
			{
				currentOpenTree--;
				if (currentOpenTree < 0)
				{
					currentOpenTree = beliefTreeButtons.Length - 1;
				}
			} while(BeliefTreeManager.savedBeliefTrees[currentOpenTree].currentTreeState == BeliefTreeState.Unknown && currentOpenTree != previousTree);
		}

		bool returnval = previousTree != currentOpenTree;
		if (returnval)
		{
			treeInfoLeft.text = CatalogManager.Self["Belief_Title_" + currentOpenTree + "_L"];
			treeInfoRight.text = CatalogManager.Self["Belief_Title_" + currentOpenTree + "_R"];

			beliefTreeButtons[previousTree].toggleSelection(false);
			beliefTrees[previousTree].gameObject.SetActive(false);
			beliefTreesBgs[previousTree].SetActive(false);

			beliefTreeButtons[currentOpenTree].toggleSelection(true);
			beliefTrees[currentOpenTree].gameObject.SetActive(true);
			beliefTreesBgs[currentOpenTree].SetActive(true);

			if (beliefTrees[previousTree].isMarkerEnabled())
			{
				beliefTrees[previousTree].disableMarker();
				beliefTrees[currentOpenTree].enableMarker(SCMMarkerPanel.MarkerPositionEnabling.DefaultPosition);
			}
		}

		return returnval;
	}
}
