using UnityEngine;

/// <summary>
/// One gang member of NanaGangstaScript: it appears at startingRef, flies in flyTime seconds to its
/// shooting slot (finalOffsetTransform, or target when it has no slot), then sits there following
/// it until destroySit removes it.
/// </summary>
public class PlayerCircleGangPuff : MonoBehaviour
{
	public Transform target;

	public Transform startingRef;

	public Transform finalOffsetTransform;

	public float flyTime = 0.5f;

	private Vector3 startPosition;

	private float startTime;

	private void Start()
	{
		if (startingRef != null)
		{
			transform.position = startingRef.position;
		}
		startPosition = transform.position;
		startTime = EvilTimer.gameplayTimer.time;
	}

	private void Update()
	{
		Transform goal = (finalOffsetTransform != null) ? finalOffsetTransform : target;
		if (goal == null)
		{
			return;
		}
		float t = (flyTime > 0f) ? Mathf.Clamp01((EvilTimer.gameplayTimer.time - startTime) / flyTime) : 1f;
		transform.position = Vector3.Lerp(startPosition, goal.position, t);
	}

	/// <summary>
	/// Leaves the seat: the puff is removed.
	/// </summary>
	public void destroySit()
	{
		Destroy(gameObject);
	}
}
