using System.Collections.Generic;
using UnityEngine;

public partial class YormaScript
{
	/// <summary>
	/// Every HeroInteraction in the scene, cached on Start; OnDestroy sends each one back to the
	/// teleportSpot of its YormaBrothersBase.
	/// </summary>
	private HeroInteraction[] heroInteractiveScript;

	/// <summary>
	/// The heroes tagged "YormaPortal"; fireEffect moves entries 0 and 1 as a pair.
	/// </summary>
	private List<HeroInteraction> levelPortalObjects;

	/// <summary>
	/// Eight unit directions on the ground plane, 45 degrees apart, starting straight ahead (+Z).
	/// fireEffect picks one (never the last, see there) and doubles it as the offset from the owner.
	/// </summary>
	private static readonly Vector3[] PossibleYormaPositions = new Vector3[8]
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
