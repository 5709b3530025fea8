/*
 * Alert box for keyboard layout choice with an extra reset button wired to its own callback.
 */
using UnityEngine;

public class KeyboardLayoutSelectionGui : AlertBoxGui
{
    public SimpleGameMenuButtonBehaviour resetButtonBehaviour;

    public void initialize(GameMenuButton.OnClick _onAccept, GameMenuButton.OnClick _onReset, GamePlayManager.PlayerEntity _ownerPlayerEntity = null)
    {
        base.initialize(_onAccept, _ownerPlayerEntity);
        resetButtonBehaviour.setOnClick(_onReset);
    }

    public override void acceptButton(GameObject sender = null)
    {
        // Accept only invokes the callback when one is set; this override adds nothing else.
        if (this.onAccept != null)
        {
            this.onAccept(sender);
        }
    }

}
