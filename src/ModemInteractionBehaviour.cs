/*
 * Once the saved "internetOpened" flag is set, enables the internet exit's collider and portal
 * effect. From then on, each frame it turns the camera glitch effect on only while a modem is
 * equipped. While it is on, the effect gets the distance from the camera's ground point to this
 * object.
 */
using UnityEngine;

public class ModemInteractionBehaviour : MonoBehaviour
{
	[HideInInspector]
	public InternetExitBehaviour internetExitBehaviour;

	private bool isActive;

	private void Awake()
	{
		// Filled in Awake so that Start, which reads the exit's collider and portal, always finds
		// it set.
		this.internetExitBehaviour = base.GetComponent<InternetExitBehaviour>();
	}

	private void Start()
	{
		if (TorletraProfileSavegame.GetSavedBool("internetOpened"))
		{
			this.isActive = true;
			this.internetExitBehaviour.collider.enabled = true;
			this.internetExitBehaviour.closedPortal.Play(true);
		}
	}

	private void Update()
	{
		if (this.isActive)
		{
			bool hasModemEquipped = HasModemEquippedScript.hasModemEquipped;
			CameraController.Self.glitchEffect.enabled = hasModemEquipped;
			if (hasModemEquipped)
			{
				float num = Vector3.Distance(CameraController.Self.groundWatchedPoint, base.transform.position);
				CameraController.Self.glithcEffectDistance = num;
			}
		}
	}
}
