/*
 * Toggles its own GameObject on and off as a marker, changing it only when its active state
 * differs, and stores the PlayerController it belongs to for subclasses.
 */
using Rewired;
using UnityEngine;

public class GenericGizmo : MonoBehaviour
{
	public void setOwner(PlayerController pc)
	{
		this.ownedByPlayer = pc;
	}

	public virtual void hideMarker()
	{
		if (base.gameObject.activeInHierarchy)
		{
			base.gameObject.SetActive(false);
		}
	}

	public virtual void showMarker()
	{
		if (!base.gameObject.activeInHierarchy)
		{
			base.gameObject.SetActive(true);
		}
	}

	protected PlayerController ownedByPlayer;
}
