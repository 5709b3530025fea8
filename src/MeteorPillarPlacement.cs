/*
 * Each frame drops this object onto whatever surface on the ignoreLayers layers lies within 15
 * units below a point one unit above its parent; on a miss it is parked 1000 units above the
 * parent.
 */
using UnityEngine;

public class MeteorPillarPlacement : MonoBehaviour
{
	public LayerMask ignoreLayers;

	private void Update()
	{
		RaycastHit raycastHit = new RaycastHit();
		if (Physics.Raycast(base.transform.parent.position + Vector3.up, -Vector3.up, out raycastHit, 15f, this.ignoreLayers))
		{
			base.transform.position = raycastHit.point;
		}
		else
		{
			base.transform.position = base.transform.parent.position + Vector3.up * 1000f;
		}
	}
}
