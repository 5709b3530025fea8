/*
 * Ties a pooled character to the boss logic of its spawn room. Once the character's controller
 * reports a spawn room, the component registers itself there. onDefeat later notifies both a
 * logic-engine callback and that room. Pool deactivation removes the component outright.
 */
using UnityEngine;

[LogicEngineClass]
public class BossEncounterBehaviour : MonoBehaviour
{
	private DamageReceiver damageReceiver;

	private CharacterController characterController;

	protected LEBCallMethod.MessageCallback defeatCallback;

	/// <summary>
	/// Set once room registration happens and never reset, so each component instance registers at
	/// most once.
	/// </summary>
	private bool registered;

	private RoomBehaviour spawnRoom
	{
		get
		{
			return characterController.spawnRoom;
		}
	}

	public BossEncounterBehaviour()
	{
	}

	[LogicEngineMethod(typeof(void), new string[] {"onDefeat"})]
	public void defeatEvent(LEBCallMethod.MessageCallback _defeatCallback)
	{
		defeatCallback = _defeatCallback;
	}

	private void onObjectActivated(PooledObjectControllerBehaviour myself)
	{
	}

	private void onObjectDeactivated(PooledObjectControllerBehaviour myself)
	{
		// Destroys only this component, not the game object it sits on.
		UnityEngine.Object.DestroyImmediate(this);
	}

	public virtual void onDefeat()
	{
		if (defeatCallback != null)
		{
			defeatCallback("onDefeat", null);
		}
		if (spawnRoom != null)
		{
			spawnRoom.bossDefeated(this);
		}
	}

	private void Start()
	{
		PooledObjectControllerBehaviour component = GetComponent<PooledObjectControllerBehaviour>();
		component.onActivation += new PooledObjectControllerBehaviour.ObjectActivated(onObjectActivated);
		component.onDeactivation += new PooledObjectControllerBehaviour.ObjectActivated(onObjectDeactivated);
		characterController = GetComponent<CharacterController>();
	}

	private void Update()
	{
		if (GamePlayManager.gamePaused)
		{
			return;
		}
		// Registration waits until the controller has a spawn room, and it is delayed while the
		// game is paused.
		if (!registered && characterController.spawnRoom != null)
		{
			registered = true;
			spawnRoom.registerBoss(this);
		}
	}
}
