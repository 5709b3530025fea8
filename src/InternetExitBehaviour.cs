/*
 * An exit portal exposed to the logic engine. Opening enables the collider and swaps the
 * closed-portal particles for the open ones, and two logic methods report the open state or open
 * the portal.
 */
using UnityEngine;

[LogicEngineClass]
public class InternetExitBehaviour : ChallengeExitBehaviour, IMessageReceiver
{
	public Collider collider;

	public ParticleSystem closedPortal;

	public ParticleSystem openPortal;

	public bool startVisible;

	private void Start()
	{
		// Runs the base class setup before the optional closed-portal effect.
		base.Start();
		if (this.startVisible)
		{
			this.closedPortal.Play(true);
		}
	}

	[LogicEngineMethod(typeof(void), new string[]
	{
		"isOpen",
		"isClosed"
	})]
	public void isOpen(LEBCallMethod.MessageCallback callback)
	{
		if (this.opened)
		{
			callback.Invoke("isOpen", null);
		}
		else
		{
			callback.Invoke("isClosed", null);
		}
	}

	public override void openDoor()
	{
		base.openDoor();
		this.collider.enabled = true;
		this.closedPortal.Stop(true, ParticleSystemStopBehavior.StopEmitting);
		this.openPortal.Play(true);
	}

	[LogicEngineMethod(typeof(void), new string[]
	{
		"done"
	})]
	public void openPortalViaLogic(LEBCallMethod.MessageCallback callback)
	{
		this.openDoor();
		callback.Invoke("done", null);
	}
}
