/*
 * Adds a ten-second countdown to the confirmation box that AreYouSureBoxGui.create builds from the
 * ConfirmResolutionChangeGui prefab. If the countdown runs out with no answer, the box plays the
 * cancel sound and takes the cancel path.
 */
using UnityEngine;

public class ConfirmResolutionChangeGui : AreYouSureBoxGui
{
	public UILabel timerLabel;

	private float startTime;
	
	private float maxTime = 10.0f;

	public static ConfirmResolutionChangeGui create(GameMenuButton.OnClick onAccept, GameMenuButton.OnClick onCancel, GamePlayManager.PlayerEntity ownerPlayerEntity = null, SimpleGameMenu menuToOverride = null)
	{
		GameObject areYouSurePrefab = AreYouSureBoxGui.create(onAccept, onCancel, ownerPlayerEntity, "ConfirmResolutionChangeGui", menuToOverride).gameObject;
		
		ConfirmResolutionChangeGui confirmResolutionChangeGui = areYouSurePrefab.GetComponent<ConfirmResolutionChangeGui>();
		
		return confirmResolutionChangeGui;
	}

	// Use this for initialization
	void Start()
	{
		startTime = EvilTimer.interfaceTimer.time;
	}

	protected override void Update()
	{
		// Keeps the base box's per-frame behaviour before the countdown runs.
		base.Update();
		
		// Whole seconds left: after 3.4 s, 10 - 3.4 = 6.6 floors to 6, so the label reads 6.
		float timeLeft = Mathf.Floor(maxTime - (EvilTimer.interfaceTimer.time - startTime));
		
		this.timerLabel.text = timeLeft.ToString();
		
		// Reached once 10 s have passed; the cancel handler is then called with no sender.
		if (timeLeft <= 0)
		{
			EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);				
			cancelButton(null);
		}
	}
}
