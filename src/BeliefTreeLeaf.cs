/*
 * Drives one node of a belief tree: it swaps its sprite, highlight child and connector colours to
 * match a five-value state, and spreads state changes through two neighbour lists. init must run
 * first, because the currentState setter uses the sprite, root sprite name and highlight sprite
 * that init caches. changeLeafState with chainReaction walks blockedByMe and unlockedByMe
 * recursively, passing the originating leaf as sender so that neighbours never step back into it.
 * The setter then applies the visuals and exposes a label and colour for the current state.
 */
using UnityEngine;

public class BeliefTreeLeaf : MonoBehaviour
{
	public enum LeafType
	{
		Dot,
		Quad,
		Gem,
		Root
	}

	public enum LeafState
	{
		Locked,
		Unlocked,
		WaitingAcquisitionConfirm,
		Acquired,
		Blocked
	}

	/// <summary>
	/// Name of the perk this leaf grants; init also looks up a sprite with this exact name in the
	/// atlas.
	/// </summary>
	public string perkApplied;
	[HideInInspector]
	public BeliefTreePanel myTreePanel;

	private UISprite mySprite;
	private string mySpriteRootName;
	private UISprite highlightSprite;
	/// <summary>
	/// Leaves pushed to Blocked when this leaf becomes pending or acquired, and put back to
	/// Unlocked when it drops to Locked or Unlocked.
	/// </summary>
	public BeliefTreeLeaf[] blockedByMe;
	/// <summary>
	/// Leaves unlocked when this leaf becomes pending or acquired, and relocked, or blocked, when
	/// this leaf is locked, unlocked or blocked.
	/// </summary>
	public BeliefTreeLeaf[] unlockedByMe;
	/// <summary>
	/// Optional; when set, every UISprite under it is recoloured as this leaf enters or leaves
	/// Blocked.
	/// </summary>
	public UIWidget blockedConnectorsSide;
	public UISprite myConnectorPipe;
	public LeafType leafType;
	public LeafState defaultState;
	/// <summary>
	/// State that revert paths in BeliefsInterface restore this leaf to when unapplied choices are
	/// discarded.
	/// </summary>
	public LeafState savedState;

	private static Color darkColor = new Color(0.3f, 0.3f, 0.3f, 1f);
	private static Color baseColor = new Color(1f, 1f, 1f, 1f);

	//Selected colors
	private static Color blockedLinkColor = new Color(0.33f, 0.1f, 0.1f, 1f);
	private static Color lockedLinkColor = new Color(0.3f, 0.3f, 0.3f, 1f);
	private static Color openLinkColor = new Color(1f, 1f, 1f, 1f);
	private static Color waitingAcquisitionLinkColor = new Color(0.53f, 0.666f, 1f, 1f);
	private static Color acquiredLinkColor = new Color(1f, 0.82f, 0f, 1f);

	private string _currentStateString;
	public string currentStateString
	{
		get
		{
			return _currentStateString;
		}
	}

	private Color _currentStateColor;
	public Color currentStateColor
	{
		get
		{
			return _currentStateColor;
		}
	}

	private LeafState _currentState;
	public LeafState currentState
	{
		get
		{
			return _currentState;
		}
		// Leaving Blocked resets the side connectors here, because only the Blocked case below
		// recolours them.
		private set
		{
			if (_currentState == LeafState.Blocked && value != LeafState.Blocked)
			{
				toggleConnectorSideBlock(false);
			}

			_currentState = value;

			switch (currentState)
			{
			case LeafState.Locked:
				// Leaves that are not pending or acquired show the root sprite name with an "_off"
				// suffix; pending and acquired leaves show the plain root name.
				mySprite.spriteName = mySpriteRootName + "_off";
				highlightSprite.gameObject.SetActive(false);
				mySprite.color = BeliefTreeLeaf.darkColor;

				_currentStateString = "Locked";
				// Scaling brightens the label colour: 0.3 × 1.5 gives 0.45 on each colour channel.
				_currentStateColor = BeliefTreeLeaf.darkColor * 1.5f;
				break;
			case LeafState.Unlocked:
				mySprite.spriteName = mySpriteRootName + "_off";
				highlightSprite.gameObject.SetActive(false);
				mySprite.color = BeliefTreeLeaf.baseColor;

				_currentStateString = "Available";
				_currentStateColor = BeliefTreeLeaf.openLinkColor;
				break;
			case LeafState.WaitingAcquisitionConfirm:
				mySprite.spriteName = mySpriteRootName;
				highlightSprite.gameObject.SetActive(true);
				highlightSprite.color = BeliefTreeLeaf.waitingAcquisitionLinkColor;
				mySprite.color = BeliefTreeLeaf.baseColor;

				_currentStateString = "Pending";
				_currentStateColor = BeliefTreeLeaf.waitingAcquisitionLinkColor;
				break;
			case LeafState.Acquired:
				mySprite.spriteName = mySpriteRootName;
				highlightSprite.gameObject.SetActive(false);
				mySprite.color = BeliefTreeLeaf.baseColor;

				_currentStateString = "Acquired";
				_currentStateColor = BeliefTreeLeaf.acquiredLinkColor;
				break;
			case LeafState.Blocked:
				mySprite.spriteName = mySpriteRootName + "_off";
				highlightSprite.gameObject.SetActive(true);
				highlightSprite.color = BeliefTreeLeaf.blockedLinkColor;
				mySprite.color = BeliefTreeLeaf.darkColor;

				_currentStateString = "Unavailable";
				// Scaling gives 0.495, 0.15 and 0.15 on the colour channels.
				_currentStateColor = BeliefTreeLeaf.blockedLinkColor * 1.5f;

				toggleConnectorSideBlock(true);
				break;
			}

			// Runs after the switch so the pipe follows every state, including Locked through the
			// default colour.
			setMyConnector(_currentState);
		}
	}

	/// <summary>
	/// Unblocking returns the connectors to the locked tint, not to any colour they had before.
	/// </summary>
	private void toggleConnectorSideBlock(bool blocked)
	{
		if (blockedConnectorsSide == null)
		{
			return;
		}

		Color color;
		if (blocked)
		{
			color = BeliefTreeLeaf.blockedLinkColor;
		}
		else
		{
			color = BeliefTreeLeaf.lockedLinkColor;
		}

		foreach(UISprite sprite in blockedConnectorsSide.GetComponentsInChildren<UISprite>())
		{
			sprite.color = color;
		}
	}

	private void setMyConnector(BeliefTreeLeaf.LeafState state)
	{
		if (myConnectorPipe == null)
		{
			return;
		}

		// Locked has no case, so it keeps this starting tint.
		Color color = BeliefTreeLeaf.lockedLinkColor;
		switch (state)
		{
		case LeafState.Unlocked:
			color = BeliefTreeLeaf.openLinkColor;
			break;
		case LeafState.WaitingAcquisitionConfirm:
			color = BeliefTreeLeaf.waitingAcquisitionLinkColor;
			break;
		case LeafState.Acquired:
			color = BeliefTreeLeaf.acquiredLinkColor;
			break;
		case LeafState.Blocked:
			color = BeliefTreeLeaf.blockedLinkColor;
			break;
		}

		myConnectorPipe.color = color;
	}

	/// <summary>
	/// Caches the sprite, its root name and the highlight child that the currentState setter relies
	/// on. If perkApplied is not in the atlas, an error is logged and the sprite name already set
	/// on the UISprite becomes the root name.
	/// </summary>
	public void init()
	{
		mySprite = base.GetComponent<UISprite>();

		bool spriteFound = false;
		foreach (UISpriteData pointSprite in mySprite.atlas.spriteList)
		{
			if (pointSprite.name == perkApplied)
			{
				mySprite.spriteName = perkApplied;
				spriteFound = true;
				break;
			}
		}

		if (!spriteFound)
		{
			Debug.LogError("Belief Leaf Sprite Not Found For Perk \"" + perkApplied + "\"");
		}

		mySpriteRootName = mySprite.spriteName;

		// Later children overwrite earlier ones, so the last direct child carrying a UISprite
		// becomes the highlight.
		for (int i = 0; i < base.transform.childCount; i++)
		{
			Transform child = base.transform.GetChild(i);
			if (child != base.transform && child.GetComponent<UISprite>() != null)
			{
				highlightSprite = child.GetComponent<UISprite>();
			}
		}

		switch (leafType)
		{
		case BeliefTreeLeaf.LeafType.Dot:
			highlightSprite.spriteName = "small_talent_selected";
			break;
		case BeliefTreeLeaf.LeafType.Quad:
			highlightSprite.spriteName = "upgrade_talent_icon_selected";
			break;
		case BeliefTreeLeaf.LeafType.Gem:
			highlightSprite.spriteName = "power_talent_icon_selected";
			break;
		case BeliefTreeLeaf.LeafType.Root:
			// Root leaves get no highlight sprite name.
			highlightSprite.spriteName = null;
			break;
		}
	}

	/// <summary>
	/// Without chainReaction only this leaf changes. With it, neighbours are changed first and this
	/// leaf's state is set last. For example, acquiring leaf A with blockedByMe {B} and
	/// unlockedByMe {C} blocks B, which in turn blocks B's own unlockedByMe, then unlocks C, then
	/// marks A Acquired.
	/// </summary>
	public void changeLeafState(LeafState newState, bool chainReaction, BeliefTreeLeaf sender = null)
	{
		if (chainReaction)
		{
			if (sender == null)
			{
				// The first call in a cascade becomes the sender, and every recursive call passes
				// that same leaf on.
				sender = this;
			}

			switch (newState)
			{
			case LeafState.Locked:
				// Tests the state before the change: only a pending or acquired leaf had blocked
				// its neighbours, so only then are they released.
				if (_currentState == LeafState.WaitingAcquisitionConfirm || _currentState == LeafState.Acquired)
				{
					unblockChildren(sender);
				}
				lockChildren(sender);
				break;
			case LeafState.Unlocked:
				if (_currentState == LeafState.WaitingAcquisitionConfirm || _currentState == LeafState.Acquired)
				{
					unblockChildren(sender);
				}
				lockChildren(sender);
				break;
			case LeafState.WaitingAcquisitionConfirm:
				blockChildren(sender);
				unlockChildren(sender);
				break;
			case LeafState.Acquired:
				blockChildren(sender);
				unlockChildren(sender);
				break;
			case LeafState.Blocked:
				// Blocking cascades: every leaf this one unlocks is blocked as well.
				lockChildren(sender, true);
				break;
			}
		}

		// Set after the neighbour updates, so the checks above still see the old state.
		currentState = newState;
	}

	private void blockChildren(BeliefTreeLeaf sender)
	{
		for (int i = 0; i < blockedByMe.Length; i++)
		{
			if (blockedByMe[i] != sender)
			{
				blockedByMe[i].changeLeafState(BeliefTreeLeaf.LeafState.Blocked, true, sender);
			}
		}
	}

	private void unblockChildren(BeliefTreeLeaf sender)
	{
		for (int i = 0; i < blockedByMe.Length; i++)
		{
			// Only neighbours that are currently Blocked go back to Unlocked; neighbours in any
			// other state are left as they are.
			if (blockedByMe[i] != sender && blockedByMe[i].currentState == BeliefTreeLeaf.LeafState.Blocked)
			{
				blockedByMe[i].changeLeafState(BeliefTreeLeaf.LeafState.Unlocked, true, sender);
			}
		}
	}

	/// <summary>
	/// block switches the target state from Locked to Blocked for the whole cascade.
	/// </summary>
	private void lockChildren(BeliefTreeLeaf sender, bool block = false)
	{
		for (int i = 0; i < unlockedByMe.Length; i++)
		{
			if (unlockedByMe[i] != sender)
			{
				if (block)
				{
					unlockedByMe[i].changeLeafState(BeliefTreeLeaf.LeafState.Blocked, true, sender);
				}
				else
				{
					unlockedByMe[i].changeLeafState(BeliefTreeLeaf.LeafState.Locked, true, sender);
				}
			}
		}
	}

	private void unlockChildren(BeliefTreeLeaf sender)
	{
		for (int i = 0; i < unlockedByMe.Length; i++)
		{
			if (unlockedByMe[i] != sender)
			{
				unlockedByMe[i].changeLeafState(BeliefTreeLeaf.LeafState.Unlocked, true, sender);
			}
		}
	}
}
