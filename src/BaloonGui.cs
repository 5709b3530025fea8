/*
 * Pools and positions floating text balloons over world objects, in three prefab kinds: empty,
 * shop and shop double. The static create methods take an instance from the matching free stack or
 * instantiate one and track it in usedBalloonGuis. setupBalloon then binds it to a target in
 * baloonsDictionary, picks a world anchor and fades it in. LateUpdate keeps it over its anchor
 * and, when an owner character is set, appends delayed text while that character stands still.
 * closeAndRecycle fades it out, and recycle resets it and pushes it back onto its stack, switching
 * the balloon panel off when none remain in use.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// class to manage baloon guis
/// </summary>
public class BaloonGui : ProgressiveDepthGui{
	

	public enum BalloonOpeningType{
		Ground	 = 0,
		Shop	 = 1
	}

	// the time that hte delayedtext of the shop baloon appears on top of the normal text
	private static float shopDelayedTextTime = 0.5f;
	/// <summary>
	/// Time the owner must stand still before delayed text appears on ground balloons, in
	/// gameplay-timer seconds.
	/// </summary>
	private static float groundDelayedTextTime = 1.2f;

	//the number of baloon guis that we'll keep in the free baloon gui stack
	private static int guisToCache = 4;
	/// <summary>
	/// Maps each target to its one live balloon; setupBalloon closes any balloon already on a
	/// target before adding the new one.
	/// </summary>
	public static Dictionary<Transform, BaloonGui> baloonsDictionary = new Dictionary<Transform, BaloonGui>();
	/// <summary>
	/// Depth counter shared by all three kinds, passed by reference to setProgressiveDepth each
	/// time a balloon is handed out.
	/// </summary>
	static int currentDepth = 0;

	private enum BalloonType{
		Empty,
		Shop,
		ShopDouble
	};


	private static Stack<BaloonGui> freeEmptyBalloonGuis = new Stack<BaloonGui>();
	private static Stack<BaloonGui> freeShopBalloonGuis = new Stack<BaloonGui>();
	private static Stack<BaloonGui> freeShopDoubleBalloonGuis = new Stack<BaloonGui>();
	/// <summary>
	/// Balloons currently handed out. recycle removes them and switches the panel off once the set
	/// is empty.
	/// </summary>
	private static HashSet<BaloonGui> usedBalloonGuis = new HashSet<BaloonGui>();

	BalloonType myBalloonType;
	BalloonOpeningType myBalloonOpeningType;

	Transform target;
	 string text;
	 string delayedText;
	 float delayTimer;
	UILabel label;
	Vector3 spawnPoint;

	/// <summary>
	/// The background component of the prefab
	/// </summary>
	public UIWidget myBackground;

	/// <summary>
	///the item icon for shopitem
	/// </summary>
	public UITexture itemIcon;

	/// <summary>
	/// The character that owns this balloon
	/// </summary>
	public CharacterController ownerCharacter;
	/// <summary>
	/// True when the three free stacks together hold as many balloons as usedBalloonGuis currently
	/// does.
	/// </summary>
	protected override bool areAllGuisFree()
	{
		return freeEmptyBalloonGuis.Count + freeShopBalloonGuis.Count + freeShopDoubleBalloonGuis.Count == usedBalloonGuis.Count;
	}
	/// <summary>
	/// Turns the balloon panel back on if recycling switched it off, then reuses a pooled empty
	/// balloon or instantiates one under the balloons panel. The two methods below do the same for
	/// the shop kinds.
	/// </summary>
	private static BaloonGui getFreeEmptyBalloonGui(){
		
		if(GameGui.Self.infoBaloonsPanel.enabled == false) GameGui.Self.infoBaloonsPanel.enabled = true;
		BaloonGui ret;
		if (freeEmptyBalloonGuis.Count == 0)
		{
			ret = NGUITools.AddChild(GameOptions.Self.InfoBalloonsPanel,ResourceManager.loadGameObject("GuiPrefabs/Baloons/BaloonEmpty")).GetComponent<BaloonGui>();
			ret.myBalloonType = BalloonType.Empty;
		}else
		
			ret = freeEmptyBalloonGuis.Pop();
		
		usedBalloonGuis.Add(ret);

		setProgressiveDepth(ret, ref currentDepth);

		return ret;
	}

	private static BaloonGui getFreeShopBalloonGui(){

		if (GameGui.Self.infoBaloonsPanel.enabled == false) GameGui.Self.infoBaloonsPanel.enabled = true;
		BaloonGui ret;
		if (freeShopBalloonGuis.Count == 0)
		{
			ret = NGUITools.AddChild(GameOptions.Self.InfoBalloonsPanel,ResourceManager.loadGameObject("GuiPrefabs/Baloons/BaloonShop")).GetComponent<BaloonGui>();
			ret.myBalloonType = BalloonType.Shop;
		}else
			
			ret = freeShopBalloonGuis.Pop();
		
		usedBalloonGuis.Add(ret);

		setProgressiveDepth(ret, ref currentDepth);
		
		return ret;
	}

	private static BaloonGui getFreeShopDoubleBalloonGui(){		
		if (GameGui.Self.infoBaloonsPanel.enabled == false) GameGui.Self.infoBaloonsPanel.enabled = true;
		BaloonGui ret;
		if (freeShopDoubleBalloonGuis.Count == 0)
		{
			ret = NGUITools.AddChild(GameOptions.Self.InfoBalloonsPanel,ResourceManager.loadGameObject("GuiPrefabs/Baloons/BaloonShopDouble")).GetComponent<BaloonGui>();
			ret.myBalloonType = BalloonType.ShopDouble;			
		}else			
			ret = freeShopDoubleBalloonGuis.Pop();
		
		usedBalloonGuis.Add(ret);
		
		setProgressiveDepth(ret, ref currentDepth);
		
		return ret;
	}


	/// <summary>
	/// create baloon gui at the start of the level
	/// </summary>
	public static void cacheBalloonGuis()
	{
		// Pre-builds guisToCache balloons of each kind, 4 × 3 = 12 in all. Each is added to
		// usedBalloonGuis first because recycle removes it from that set, hides it and pushes it
		// onto its free stack.
		for (int i = 0; i < guisToCache; i++)
		{
			BaloonGui baloongui = NGUITools.AddChild(GameOptions.Self.InfoBalloonsPanel,ResourceManager.loadGameObject("GuiPrefabs/Baloons/BaloonEmpty")).GetComponent<BaloonGui>();
			baloongui.myBalloonType = BalloonType.Empty;
			usedBalloonGuis.Add(baloongui);
			baloongui.recycle();

			BaloonGui shopGui = NGUITools.AddChild(GameOptions.Self.InfoBalloonsPanel,ResourceManager.loadGameObject("GuiPrefabs/Baloons/BaloonShop")).GetComponent<BaloonGui>();
			shopGui.myBalloonType = BalloonType.Shop;
			usedBalloonGuis.Add(shopGui);
			shopGui.recycle();

			BaloonGui shopDoubleGui = NGUITools.AddChild(GameOptions.Self.InfoBalloonsPanel,ResourceManager.loadGameObject("GuiPrefabs/Baloons/BaloonShopDouble")).GetComponent<BaloonGui>();
			shopDoubleGui.myBalloonType = BalloonType.ShopDouble;
			usedBalloonGuis.Add(shopDoubleGui);
			shopDoubleGui.recycle();
		}
	}

	private void recycle()
	{
		gameObject.SetActive(false);
		closing = false;

		// DestroyImmediate removes the fade-out at once, so the balloon carries no fade-out when
		// it is handed out again.
		UIFadeOut fadeout = GetComponent<UIFadeOut>();
		if (fadeout != null)
		{
			DestroyImmediate(fadeout);
		}

		delayTimer = 0;
		text = null;
		delayedTextShown = false;
		delayedText = null;
		label.text = null;
		if (itemIcon != null)
			itemIcon.mainTexture = null;
		ownerCharacter = null;
		myBalloonOpeningType = BalloonOpeningType.Ground;

		// Every creation site sets myBalloonType, so each balloon returns to the stack of its own
		// prefab kind.
		switch (myBalloonType)
		{
			case BalloonType.Empty:
			freeEmptyBalloonGuis.Push(this);
			break;
			
			case BalloonType.Shop:
			freeShopBalloonGuis.Push(this);
			break;
			
			case BalloonType.ShopDouble:
			freeShopDoubleBalloonGuis.Push(this);
			break;
		}
		
		usedBalloonGuis.Remove(this);

		if (usedBalloonGuis.Count == 0)
			GameGui.Self.infoBaloonsPanel.enabled = false;
	}

	/// <summary>
	/// Destroys pooled and live balloons alike. baloonsDictionary is emptied as well.
	/// </summary>
	public static void clearAllBalloonGuis()
	{
		foreach (BaloonGui baloongui in freeEmptyBalloonGuis)
			DestroyImmediate(baloongui.gameObject);
		freeEmptyBalloonGuis.Clear();

		foreach (BaloonGui baloongui in freeShopBalloonGuis)
			DestroyImmediate(baloongui.gameObject);
		freeShopBalloonGuis.Clear();

		foreach (BaloonGui baloongui in freeShopDoubleBalloonGuis)
			DestroyImmediate(baloongui.gameObject);
		freeShopDoubleBalloonGuis.Clear();

		// Balloons still in use are destroyed as well, without fading or recycling.
		foreach (BaloonGui baloongui in usedBalloonGuis)
			DestroyImmediate(baloongui.gameObject);
		usedBalloonGuis.Clear();
		baloonsDictionary.Clear();

		GameGui.Self.infoBaloonsPanel.enabled = false;
	}

	/// <summary>
	/// create a baloon just with the text
	/// </summary>
	/// <param name="target">The object that the balloon refers to</param>
	/// <param name="text">The text of the baloon</param>
	public static  BaloonGui createEmpty(Transform target, string text, string delayedText = null)
	{
		BaloonGui bGui = getFreeEmptyBalloonGui();
		
		setupBalloon(target, text, delayedText, bGui);
		
		bGui.gameObject.SetActive(true);
		
		return bGui;
	}

	/// <summary>
	/// create a baloon just for the shop
	/// </summary>
	/// <param name="target">The object that the balloon refers to</param>
	/// <param name="text">The text of the baloon</param>
	public static BaloonGui createShop(Transform target, string text, string delayedText = null)
	{
		BaloonGui bGui = getFreeShopBalloonGui();

		setupBalloon(target, text, delayedText, bGui);
		
		bGui.gameObject.SetActive(true);
		
		return bGui;
	}

	/// <summary>
	/// creates a baloon containing a shop item
	/// </summary>
	/// <param name="target">The object that the balloon refers to</param>
	/// <param name="text">The text of the baloon</param>
	/// <param name="iconName">any icons to add to the background</param>
	public static  BaloonGui createShopDouble(Transform target, string text, CharacterController ownerCharacter, BalloonOpeningType balloonOpeningType, string delayedText = null, string iconName = null)
	{
		BaloonGui bGui = getFreeShopDoubleBalloonGui();
		
		setupBalloon(target, text, delayedText, bGui);

		// Only this kind sets an owner and opening type, and LateUpdate uses both for delayed-text
		// timing.
		bGui.addIcon(iconName);

		bGui.ownerCharacter = ownerCharacter;
		bGui.myBalloonOpeningType = balloonOpeningType;

		bGui.gameObject.SetActive(true);

		return bGui;
	}

	public void addIcon(string iconName)
	{
		// Loads the texture at the given Resources path into the icon; a balloon without an
		// itemIcon ignores the call.
		if (itemIcon != null)
		{
			Texture2D tex = (Texture2D)Resources.Load(iconName, typeof(Texture2D));
			itemIcon.mainTexture = tex;
			
			return;
		}
	}

	/// <summary>
	/// setup the values for the baloon
	/// </summary>
	/// <param name="target">The object that the balloon refers to</param>
	/// <param name="text">The text of the baloon</param>
	/// <param name="bGui">The balloon's gui</param>
	private static void setupBalloon(Transform target, string text, string delayedText, BaloonGui bGui)
	{
		// A target keeps at most one balloon. An existing one is faded out and recycled first,
		// which removes it from the dictionary, so the Add below meets no duplicate key.
		if (baloonsDictionary.ContainsKey(target))
		{
			baloonsDictionary[target].closeAndRecycle();
			baloonsDictionary.Remove(target);
		}

		bGui.delayTimer = 0;
		bGui.text = text;
		bGui.delayedTextShown = false;
		bGui.delayedText = delayedText;
		bGui.label.text = text;

		if (bGui.myBackground != null)
		{
			bGui.myBackground.UpdateAnchors();
		}

		bGui.target = target;
		baloonsDictionary.Add(target, bGui);

		if (target != null)
		{
			// Anchor choice: a character's flyingNumbers point, else a child named interact, else
			// the top of the target's bounds at the target's own x and z.
			Vector3 spawnPoint;
			CharacterPrefab prefab = target.GetComponent<CharacterPrefab>();
			if (prefab != null)
			{
				spawnPoint = prefab.flyingNumbers.position;
			}else{
				Transform interact = target.Find("interact");
				if (interact != null)
				{
					spawnPoint = interact.position;
				}else{
					Bounds targetBounds = target.gameObject.CalculateBounds(true);
					spawnPoint = new Vector3(target.position.x, targetBounds.max.y, target.position.z);
				}
			}
			bGui.spawnPoint = spawnPoint;
		}

		//check if the balloon gui was fading (should have just closed)
		UIFadeOut fadeout = bGui.GetComponent<UIFadeOut>();
		if (fadeout != null)
			Destroy(fadeout);

		// A new fade-in is added on each setup, and closeAndRecycle removes it again before fading
		// out.
		UIFadeIn fadeIn = bGui.gameObject.AddComponent<UIFadeIn>();
		fadeIn.time = 0.1f;
		fadeIn.easingType = EasingType.OutCubic;
	}
	
	protected void Awake () {
		base.Awake();
		// The first UILabel among the children carries both the text and any delayed text.
		label = GetComponentInChildren<UILabel>();
	}

	bool delayedTextShown;
	void LateUpdate () {
		// Nothing moves or changes while the camera singleton is missing, the balloon has no
		// target, or the game is paused.
		if (!CameraController.singletonExists || target == null || GamePlayManager.gamePaused)
			return;

		// Shop balloons keep delayed text once it is shown. Ground balloons keep re-checking, so
		// movement can hide it again.
		if (!delayedTextShown || myBalloonOpeningType == BalloonOpeningType.Ground)
		{
			if (!delayedText.IsNullOrEmpty() && ownerCharacter != null)
			{
				// The owner counts as still when its last motion vector is zero and it used no
				// action this frame. The timer must exceed the limit: with 0.5-second frames, a
				// shop balloon reaches 0.5 on the first still frame, which is not enough, and 1.0
				// on the second, which shows the text.
				if (ownerCharacter.getLastMotionVector().sqrMagnitude == 0 && !ownerCharacter.usedActionThisFrame)
				{
					if (!delayedTextShown)
					{
						delayTimer += EvilTimer.gameplayTimer.deltaTime;
						if (delayTimer > (myBalloonOpeningType == BalloonOpeningType.Shop?shopDelayedTextTime : groundDelayedTextTime))
						{
							delayedTextShown = true;
							label.text = text + delayedText;
							if (myBackground != null)
							{
								myBackground.UpdateAnchors();
							}
						}
					}
				}else
				{
					if (myBalloonOpeningType == BalloonOpeningType.Ground && delayedTextShown)
					{
						delayedTextShown = false;
						label.text = text;

						if (myBackground != null)
						{
							myBackground.UpdateAnchors();
						}
					}
					// Any movement or action restarts the count, so the wait needs an unbroken
					// still stretch.
					delayTimer = 0;
				}
			}
		}

		// The anchor bobs vertically by 0.06 × cos(2t), one cycle about every 3.14 seconds. Its
		// viewport position from the game camera, with z zeroed, is mapped back to world space
		// through the GUI camera.
		Vector3 worldScreenPosition = CameraController.Self.camera.WorldToViewportPoint(spawnPoint + UnityEngine.Vector3.up * Mathf.Cos(EvilTimer.gameplayTimer.time * 2) * 0.06f);
		worldScreenPosition.z = 0;

		transform.position = GameOptions.Self.GuiRootCamera.ViewportToWorldPoint(worldScreenPosition);
	}

	bool closing;
	public void closeAndRecycle()
	{
		// closing keeps a second call from stacking fade-outs; recycle clears it for the next use.
		if (closing)
			return;
		
		closing = true;
		baloonsDictionary.Remove(target);

		UIFadeIn fadeIn = GetComponent<UIFadeIn>();
		if (fadeIn != null)
			Destroy(fadeIn);

		UIFadeOut fadeout = gameObject.AddComponent<UIFadeOut>();
		fadeout.time = 0.1f;
		fadeout.easingType = EasingType.OutQuintic;
		// recycle runs when the 0.1-second fade-out completes, not immediately.
		fadeout.onComplete += recycle;
	}
}
