/*
 * Exposes logic-engine actions that fire Animator triggers on a tree character and toggle its stun
 * effect. Each action fires its trigger, then calls back with "propagate" so the logic graph
 * continues. The stun effect is shown only by stunned and hidden by every other action. Start
 * caches the Animator and CharacterPrefab that every action uses.
 */
using UnityEngine;

[LogicEngineClass]
public class BigTreeBehaviour : MonoBehaviour 
{
	private Animator anim = null;
	private CharacterPrefab charPref = null;
	// Use this for initialization
	void Start () 
	{
		anim = GetComponent<Animator>();
		charPref = GetComponent<CharacterPrefab>();

		// Only an object with no parent gets its isTalking float zeroed at start.
		if (transform.parent == null)
		{
			anim.SetFloat("isTalking",0.0f);
		}
	}
	
	[LogicEngineMethod(null, new string[] { "propagate" })]
	public void channel(LEBCallMethod.MessageCallback callback)
	{
		anim.SetTrigger("Channel");
		charPref.StunEffect.SetActive(false);
		callback("propagate");
	}

	[LogicEngineMethod(null, new string[] { "propagate" })]
	public void stunned(LEBCallMethod.MessageCallback callback)
	{
		// This is the one action that turns the stun effect on; any other action turns it off
		// again.
		anim.SetTrigger("Stunned");
		charPref.StunEffect.SetActive(true);

		callback("propagate");
	}
	
	[LogicEngineMethod(null, new string[] { "propagate" })]
	public void lightAttack(LEBCallMethod.MessageCallback callback)
	{
		anim.SetTrigger("LightAttack");
		charPref.StunEffect.SetActive(false);
		callback("propagate");
	}
	
	[LogicEngineMethod(null, new string[] { "propagate" })]
	public void heavyAttack(LEBCallMethod.MessageCallback callback)
	{
		anim.SetTrigger("HeavyAttack");
		charPref.StunEffect.SetActive(false);
		callback("propagate");
	}
	
	[LogicEngineMethod(null, new string[] { "propagate" })]
	public void resetIdle(LEBCallMethod.MessageCallback callback)
	{
		anim.SetTrigger("resetAnimator");	
		charPref.StunEffect.SetActive(false);
		callback("propagate");
	}
}
