/*
 * A logic-engine area: waitRegroup stores a callback, and Update invokes it with "activate" the
 * first time any playing player comes within 1 unit.
 */
using UnityEngine;

[LogicEngineClass]
public class PlayerRegroupAreaBehaviour : MonoBehaviour
{
	private LEBCallMethod.MessageCallback callback;

	/// <summary>
	/// Never reset, so the callback fires at most once in this component's life.
	/// </summary>
	private bool lastState;

	[LogicEngineMethod(typeof(void), new string[]
	{
		"activate"
	})]
	public void waitRegroup(LEBCallMethod.MessageCallback _callback)
	{
		this.callback = _callback;
	}

	private void Update()
	{
		foreach (GamePlayManager.PlayerEntity playerEntity in GamePlayManager.Self.playingPlayers)
		{
			Vector3 position = playerEntity.playerController.myTransform.position;
			// Uses full 3D distance, so height differences count towards the 1-unit limit.
			if (Vector3.Distance(base.transform.position, position) <= 1f)
			{
				if (!this.lastState)
				{
					this.lastState = true;
					this.callback.Invoke("activate", null);
				}
			}
		}
	}
}
