using UnityEngine;

/// <summary>
/// Opens bullet portals (see PortalPrefab).
/// </summary>
public class PortalManager
{
	private static PortalManager _self;

	public static PortalManager Self
	{
		get
		{
			if (_self == null)
			{
				_self = new PortalManager();
			}
			return _self;
		}
	}

	/// <summary>
	/// Radius of a portal's trigger.
	/// </summary>
	private const float portalRadius = 0.5f;

	/// <summary>
	/// Opens a portal at the position, plays openSfx there (when not empty) and links it to
	/// pairedPortal (which may be null and set later). The object is named after the owner.
	/// </summary>
	public PortalPrefab newPortal(Vector3 position, PortalPrefab.PortalType type, string openSfx, PortalPrefab pairedPortal, string owner)
	{
		GameObject portalObject = new GameObject("Portal_" + owner);
		portalObject.transform.position = position;
		SphereCollider trigger = portalObject.AddComponent<SphereCollider>();
		trigger.isTrigger = true;
		trigger.radius = portalRadius;
		PortalPrefab portal = portalObject.AddComponent<PortalPrefab>();
		portal.portalType = type;
		portal.pairedPortal = pairedPortal;
		if (!string.IsNullOrEmpty(openSfx))
		{
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", openSfx, position);
		}
		return portal;
	}
}
