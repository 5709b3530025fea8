/*
 * Exposes logic-engine actions for a boulder's Animator. channelOn and channelOff set the
 * persistent channelling bool, while talkAction and resetIdle fire one-shot triggers. Every action
 * then calls back with "propagate". Start must cache the Animator before any action runs.
 */
using UnityEngine;

[LogicEngineClass]
public class BoulderBehaviour : MonoBehaviour 
{
	private Animator anim = null;

	// Use this for initialization
	void Start () 
	{
		anim = GetComponent<Animator>();
	}
	
	[LogicEngineMethod(null, new string[] { "propagate" })]
	public void channelOn(LEBCallMethod.MessageCallback callback)
	{
		anim.SetBool("channelling",true);
		callback("propagate");
	}
	
	[LogicEngineMethod(null, new string[] { "propagate" })]
	public void channelOff(LEBCallMethod.MessageCallback callback)
	{
		anim.SetBool("channelling",false);
		callback("propagate");
	}
	[LogicEngineMethod(null, new string[] { "propagate" })]
	public void talkAction(LEBCallMethod.MessageCallback callback)
	{
		anim.SetTrigger("talkAction");
		callback("propagate");
	}

	[LogicEngineMethod(null, new string[] { "propagate" })]
	public void resetIdle(LEBCallMethod.MessageCallback callback)
	{
		anim.SetTrigger("resetAnimator");
		callback("propagate");
	}
}
