/// <summary>
/// Instantly shows a Deal With It! speech balloon, applies the item's on-hit perks to the user
/// through a zero-damage self hit, and plays the item's animator trigger.
/// </summary>
public class CharacterActionDealWithIt : CharacterController.Action
{
	protected override void _startAction()
	{
		controller.myTalkBalloon = TalkBalloonBehaviour.create("Deal With It!", controller.characterPrefab.flyingNumbers, controller, 2f);
		DamageDealer.dealGenericDamage(controller.damageReceiver, 0, 0, itemOnHitPerks, 19, controller, controller.connector.gameUnit, DamageDealerTypes.Self, DamageDealer.HitFlags.CannotBeDodged);
		if (hasItemConnector)
		{
			string text = itemControllerFixedGroup[179].asString;
			if (!StringExt.IsNullOrEmpty(text))
			{
				controller.anim.SetTrigger(text);
			}
		}
		// Finishes in the same call in which it starts.
		animStateBusy = false;
		actionIsActive = false;
		finishAction();
	}
}
