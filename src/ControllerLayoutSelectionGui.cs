using UnityEngine;

/// <summary>
/// Insert Controller Layout Gui.
/// </summary>
public class ControllerLayoutSelectionGui : AlertBoxGui {
	
	/// <summary>
	/// The next button behaviour.
	/// </summary>
	public SimpleGameMenuButtonBehaviour nextButtonBehaviour;
	
	/// <summary>
	/// The previous button behaviour.
	/// </summary>
	public SimpleGameMenuButtonBehaviour previousButtonBehaviour;
	
	/// <summary>
	/// Setups the inter face.
	/// </summary>
	/// <param name="_onAccept">_on accept.</param>
	/// <param name="_onNext">_on next.</param>
	/// <param name="_onPrevious">_on previous.</param>
	public void initialize(GameMenuButton.OnClick _onAccept, GameMenuButton.OnClick _onNext, GameMenuButton.OnClick _onPrevious, GamePlayManager.PlayerEntity _ownerPlayerEntity = null) {
		// Base setup runs first with the accept callback and owner. Next and previous handlers are
		// then attached to their own buttons.
		initialize(_onAccept, _ownerPlayerEntity);
		nextButtonBehaviour.setOnClick(_onNext);
		previousButtonBehaviour.setOnClick(_onPrevious);
	}

	/// <summary>
	/// Accepts the button.
	/// </summary>
	/// <param name="sender">Sender.</param>
	public override void acceptButton(GameObject sender=null)
	{	
		// Only forwards to the accept callback and does nothing when none was given.
		if(onAccept!=null)
				onAccept(sender);
	}
	
	
}
