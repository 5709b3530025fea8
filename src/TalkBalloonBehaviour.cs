/*
 * Pools talk balloon labels: every balloon is either inactive on the free stack or shown and in
 * the used set. create takes one from the pool, or reuses the owner's current one, sets its text,
 * anchors it above a world point and ties it to the owner's death and stun events. LateUpdate
 * keeps it on its anchor, fades it in, holds it, fades it out and recycles it, and the balloon
 * panel is disabled whenever no balloon is in use.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class TalkBalloonBehaviour : ProgressiveDepthGui {

	private static int currentDepth = 0;

	private static Stack<TalkBalloonBehaviour> freeTalkBalloonGuis = new Stack<TalkBalloonBehaviour>();
	private static HashSet<TalkBalloonBehaviour> usedTalkBalloonGuis = new HashSet<TalkBalloonBehaviour>();


	protected override bool areAllGuisFree() {
		return usedTalkBalloonGuis.Count == 0;
	}

	private static TalkBalloonBehaviour getFreeTalkBalloonGui(){
		// The panel is disabled while no balloon is in use, so it is enabled again before one is
		// handed out.
		if (!GameGui.Self.talkBaloonsPanel.enabled){
			GameGui.Self.talkBaloonsPanel.enabled = true;
		}

		TalkBalloonBehaviour freeTalkBalloonGui;
		if (freeTalkBalloonGuis.Count == 0) {
			freeTalkBalloonGui = NGUITools.AddChild(GameOptions.Self.TalkBalloonsPanel,(GameObject)Resources.Load("TalkBaloon")).GetComponent<TalkBalloonBehaviour>();
		
		}else {
			freeTalkBalloonGui = freeTalkBalloonGuis.Pop();
			freeTalkBalloonGui.gameObject.SetActive(true);
		}
		usedTalkBalloonGuis.Add(freeTalkBalloonGui);
		freeTalkBalloonGui.startTime = EvilTimer.gameplayTimer.time;

        setProgressiveDepth(freeTalkBalloonGui, ref currentDepth);

        return freeTalkBalloonGui;
	}

	static int guisToCache = 8;
	public static void cacheTalkBaloonGuis(){
		for(int i = 0; i < guisToCache; i++){
			TalkBalloonBehaviour balloon = NGUITools.AddChild(GameOptions.Self.TalkBalloonsPanel,(GameObject)Resources.Load("TalkBaloon")).GetComponent<TalkBalloonBehaviour>();
			// Added to the used set first so that recycle, which removes it and pushes it onto the
			// free stack, handles it like a finished balloon.
			usedTalkBalloonGuis.Add(balloon);
			balloon.recycle();
		}
	}

	delegate void OnRecycle();
	private event OnRecycle onNextRecycle;

	private void recycle(){
		gameObject.SetActive(false);
		if(onNextRecycle != null)
			onNextRecycle();
        // Handlers run on one recycle only; the owner's unhooking delegate fires once and is then
        // dropped.
        onNextRecycle = null;

		freeTalkBalloonGuis.Push(this);
		usedTalkBalloonGuis.Remove(this);
		if (usedTalkBalloonGuis.Count == 0){
			GameGui.Self.talkBaloonsPanel.enabled = false;
		}

	}

	private static int pixelGapForArrow = 32;
	/// <summary>
	/// Destroys every balloon, free or used, without running recycle handlers, then disables the
	/// panel.
	/// </summary>
	public static void clearAllTalkBalloonGuis(){
		foreach(TalkBalloonBehaviour eachGui in freeTalkBalloonGuis){
			if (eachGui != null){
				DestroyImmediate(eachGui.gameObject);
			}
		}
		freeTalkBalloonGuis.Clear();


		foreach(TalkBalloonBehaviour eachGui in usedTalkBalloonGuis){
			if (eachGui != null){
				DestroyImmediate(eachGui.gameObject);
			}
		}
		usedTalkBalloonGuis.Clear();

		GameGui.Self.talkBaloonsPanel.enabled = false;
	}


	public float inFadeTime,outFadeTime;
	public float lerpSpeed;

    public static TalkBalloonBehaviour create(string text, Transform positionPoint, CharacterController owner = null, float duration = 2f) {
        TalkBalloonBehaviour balloon;
        bool hasOwner = owner != null;
		// An owner's existing balloon is reused, with its text, duration and timer reset below,
		// instead of a second one being shown.
		if (hasOwner && owner.myTalkBalloon != null){//already talking with owner, just close gui
			balloon = owner.myTalkBalloon;
		}else {//no text bubble for owner exists, make a new one
			balloon = getFreeTalkBalloonGui();
			if(hasOwner) {//setting up the talkBallon workings for the owner
				owner.onCharacterDeath += balloon.recycle;
				owner.onStunned += balloon.close;

                // On recycle, whether by timeout or by the owner's death, clears
                // owner.myTalkBalloon and removes both owner subscriptions.
                balloon.onNextRecycle += delegate () {
                    owner.myTalkBalloon = null;

                    owner.onCharacterDeath -= balloon.recycle;
                    owner.onStunned -= balloon.close;
                };
            }
		}
        
		balloon.startTime = EvilTimer.gameplayTimer.time;
		balloon.label.alpha = 0;
		

		balloon.label.text = text;
		balloon.duration = duration;


		// Projects the anchor to screen space, raises it 32 pixels for the arrow, then maps it
		// into the GUI camera's world with z set to 0; LateUpdate repeats this every frame.
		Vector3 pos = CameraController.Self.camera.WorldToScreenPoint(positionPoint.position);
		pos.y += pixelGapForArrow;
		pos = GameOptions.Self.GuiRootCamera.ScreenToWorldPoint(pos);
		pos.z = 0;
		balloon.transform.position = pos;

		balloon.lockPoint = positionPoint;

		return balloon;
	}
	

	private UILabel label;
	
	private float duration;
	private float startTime;
	private Transform lockPoint;

	private void Awake(){
		base.Awake();
		label = GetComponent<UILabel>();
		label.overflowWidth = Mathf.RoundToInt(Screen.width*0.33f);
	}


	public void close(){
		// Moving startTime back by duration makes LateUpdate treat the display time as over, so
		// the fade-out starts now.
		startTime = EvilTimer.gameplayTimer.time - duration;
	}

	
	private void LateUpdate () {
		Vector3 pos = CameraController.Self.camera.WorldToScreenPoint(lockPoint.position);
		pos.y += pixelGapForArrow;
		pos = GameOptions.Self.GuiRootCamera.ScreenToWorldPoint(pos);
		pos.z = 0;
		transform.position = pos;

		//just work meaning
		//(*)Show label for a few seconds meanwhile it fades in
		//(*)Hide label in few seconds until it fades in
		//(*)Recycle text

		float currentTime = EvilTimer.gameplayTimer.time;
		float tillWhenShow = startTime + duration;
		// With duration 2 and both fades 0.5, alpha rises over the first 0.5 seconds, holds until
		// 2, falls to 0 by 2.5, and the balloon is recycled after that.
		if (currentTime > tillWhenShow){
			if (currentTime > tillWhenShow+outFadeTime){
				recycle();
			}
			else {
				float diff = currentTime - tillWhenShow;
				label.alpha = 1f - Mathf.InverseLerp(0,outFadeTime,diff);
			}
		}
		else {
			float diff = currentTime - startTime;
			label.alpha = Mathf.InverseLerp(0,inFadeTime,diff);
		}
	}

}
