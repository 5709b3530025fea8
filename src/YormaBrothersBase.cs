using UnityEngine;

/// <summary>
/// The home of a Yorma brother: where YormaScript sends the hero back when its portal perk ends.
/// </summary>
public class YormaBrothersBase : MonoBehaviour
{
	/// <summary>
	/// The spot the hero returns to. Left at zero in the prefab, it becomes the position the hero
	/// starts at.
	/// </summary>
	public Vector3 teleportSpot;

	private void Awake()
	{
		if (teleportSpot == Vector3.zero)
		{
			teleportSpot = transform.position;
		}
	}
}
