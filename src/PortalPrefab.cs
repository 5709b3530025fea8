using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One of a pair of bullet portals (made by PortalManager.newPortal). A bullet that enters it comes
/// out of pairedPortal; a Random portal also turns the bullet to a random heading on the ground
/// plane. The portal closes after lifetime seconds.
/// </summary>
public class PortalPrefab : MonoBehaviour
{
	public enum PortalType
	{
		Random
	}

	public PortalType portalType;

	/// <summary>
	/// The perk that opened the portal.
	/// </summary>
	public PerkScript portalViolator;

	public PortalPrefab pairedPortal;

	public float lifetime = 5f;

	private float openTime;

	/// <summary>
	/// Bullets that have just come out here; they pass through until they leave the trigger.
	/// </summary>
	private readonly HashSet<BulletBehaviour> arrived = new HashSet<BulletBehaviour>();

	private void Start()
	{
		openTime = EvilTimer.gameplayTimer.time;
	}

	private void Update()
	{
		if (EvilTimer.gameplayTimer.time > openTime + lifetime)
		{
			Destroy(gameObject);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		BulletBehaviour bullet = other.GetComponent<BulletBehaviour>();
		if (bullet == null || pairedPortal == null || arrived.Contains(bullet))
		{
			return;
		}
		pairedPortal.receive(bullet);
	}

	private void OnTriggerExit(Collider other)
	{
		BulletBehaviour bullet = other.GetComponent<BulletBehaviour>();
		if (bullet != null)
		{
			arrived.Remove(bullet);
		}
	}

	private void receive(BulletBehaviour bullet)
	{
		arrived.Add(bullet);
		bullet.transform.position = transform.position;
		if (portalType == PortalType.Random && bullet.myRigidbody != null)
		{
			bullet.myRigidbody.velocity = Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f) * bullet.myRigidbody.velocity;
		}
	}
}
