using UnityEngine;

public partial class PlayerThunderSparkMeteorScript
{
	/// <summary>
	/// Eight unit directions on the ground plane, 45 degrees apart, starting straight ahead (+Z) and
	/// turning clockwise. fireBullet scales the even (straight) ones by 3 and the odd (diagonal) ones
	/// by 2.5, so the meteors fall in a ring around the target.
	/// </summary>
	private static readonly Vector3[] PossibleMeteorPositions = new Vector3[8]
	{
		new Vector3(0f, 0f, 1f),
		new Vector3(0.70710677f, 0f, 0.70710677f),
		new Vector3(1f, 0f, 0f),
		new Vector3(0.70710677f, 0f, -0.70710677f),
		new Vector3(0f, 0f, -1f),
		new Vector3(-0.70710677f, 0f, -0.70710677f),
		new Vector3(-1f, 0f, 0f),
		new Vector3(-0.70710677f, 0f, 0.70710677f)
	};
}
