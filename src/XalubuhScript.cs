/*
 * On a move, with chance portalChance, opens whichever of the two linked portals is missing. Each
 * portal is placed portalDistance from the character, 20° to either side of the movement
 * direction, and gets this script as its portalViolator. A portal that disappears is recreated on
 * a later move, alone or together with its partner.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class XalubuhScript : PerkScript
{
	public float bulletPortal;

	public float portalChance;

	public float portalDistance;

	public int portalDamage;

	public int portalStun;

	public int portalEffect;

	public PortalPrefab pantano;

	public PortalPrefab antonio;

	private void Start()
	{
		characterController.onMoved += calculateBulletPortal;
	}

	private void calculateBulletPortal()
	{
		if (UnityEngine.Random.Range(0f, 1f) <= portalChance && (!(pantano != null) || !(antonio != null)))
		{
			Vector3 vector = characterController.dirVector;
			// This is the signed angle from up in the XY plane. Moving along +X gives Angle 90 and
			// cross.z -1, so moveAngle is 90 and the portals sit at 70° and 110°: (0.94, 0.34, 0)
			// and (0.94, -0.34, 0) times portalDistance.
			float moveAngle = Vector3.Angle(Vector3.up, vector) * -Mathf.Sign(Vector3.Cross(Vector3.up, vector).z);
			if (pantano == null)
			{
				Vector3 portalAngleTemp = new Vector3(Mathf.Sin((moveAngle - 20f) * ((float)Math.PI / 180f)), Mathf.Cos((moveAngle - 20f) * ((float)Math.PI / 180f)), 0f);
				CharacterController characterController = this.characterController;
				pantano = PortalManager.Self.newPortal(characterController.myTransform.position + portalAngleTemp * portalDistance, PortalPrefab.PortalType.Random, "stargate-big-open", null, "Xalubuh");
				pantano.portalViolator = this;
				// The first portal may pair with a null partner. The second, created after it,
				// links both portals to each other.
				pantano.pairedPortal = antonio;
			}
			if (antonio == null)
			{
				Vector3 portalAngleTemp2 = new Vector3(Mathf.Sin((moveAngle + 20f) * ((float)Math.PI / 180f)), Mathf.Cos((moveAngle + 20f) * ((float)Math.PI / 180f)), 0f);
				CharacterController characterController2 = this.characterController;
				antonio = PortalManager.Self.newPortal(characterController2.myTransform.position + portalAngleTemp2 * portalDistance, PortalPrefab.PortalType.Random, "stargate-big-open", null, "Xalubuh");
				antonio.portalViolator = this;
				antonio.pairedPortal = pantano;
				pantano.pairedPortal = antonio;
			}
		}
	}

	private void OnDestroy()
	{
		if (!(characterController == null))
		{
			characterController.onMoved -= calculateBulletPortal;
		}
	}
}
