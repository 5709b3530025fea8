/*
 * A confirmation box whose accept and cancel only invoke the supplied callbacks, and whose button
 * selector objects show only for non-keyboard input.
 */
using UnityEngine;

public class BeliefApplyRevertGui : AreYouSureBoxGui
{
	public GameObject revertButtonSelector;
    public GameObject applyButtonSelector;

    /// <summary>
    /// Overriding with an empty body means the base class's per-frame logic never runs for this
    /// box.
    /// </summary>
    protected override void Update()
    {
    }

    public override void initialize(GameMenuButton.OnClick _onAccept, GameMenuButton.OnClick _onCancel, GamePlayManager.PlayerEntity _ownerPlayerEntity = null)
	{
		base.initialize(_onAccept,_onCancel,_ownerPlayerEntity);

		// ownerPlayerEntity must be non-null once base.initialize has run, because it is used
		// directly here.
		if(ownerPlayerEntity.playerController.isUsingKeyboard) {
			revertButtonSelector.SetActive(false);
			applyButtonSelector.SetActive(false);
        } else {
			revertButtonSelector.SetActive(true);
			applyButtonSelector.SetActive(true);
        }
	}

	public override void acceptButton(GameObject sender = null)
	{
		// Passes the sender straight to the callback; a null callback makes the button do nothing.
		if(onAccept != null) {
			onAccept (sender);
		}
	}

	public override void cancelButton(GameObject sender = null)
	{
		if(onCancel != null) {
			onCancel(sender);
		}
	}
}
