/*
 * Drives a boss mech from logic-engine calls: each exposed method fires an Animator trigger or
 * changes state, then at once reports "propagate" so the calling graph continues without waiting
 * for the animation. Start caches the Animator, CharacterPrefab and TargetingBehaviour that every
 * other method uses, so it must run before any call arrives. defeated and rise form a pair that
 * switches targeting and the "invincibleShieldMecha" perk in opposite directions. The fire-point
 * methods redirect the first bullet fire point, and the missile effect alternates between the two
 * shoulders.
 */
using System;
using UnityEngine;

[LogicEngineClass]
public class MechBehaviour : MonoBehaviour
{
	private Animator anim;

	private CharacterPrefab charPref;

	public Transform swordFirePoint;

	public Transform baseFirePoint;

	private TargetingBehaviour tgtBeh;

	/// <summary>
	/// Flipped on every missile effect; because it starts false, the first shot comes from the
	/// right shoulder and the second from the left.
	/// </summary>
	private bool alternateShoulder;

	public Transform leftShoulder;

	public Transform rightShoulder;

	private void Start()
	{
		this.anim = base.GetComponent<Animator>();
		this.charPref = base.GetComponent<CharacterPrefab>();
		this.tgtBeh = base.GetComponent<TargetingBehaviour>();
	}

	[LogicEngineMethod(null, new string[]
	{
		"propagate"
	})]
	public void powerActivate(LEBCallMethod.MessageCallback callback)
	{
		this.anim.SetTrigger("powerActivation");
		this.charPref.StunEffect.SetActive(false);
		callback("propagate", null);
	}

	[LogicEngineMethod(null, new string[]
	{
		"propagate"
	})]
	public void defeated(LEBCallMethod.MessageCallback callback)
	{
		// Targeting is switched off and the perk applied here; rise removes the same perk by name
		// and turns targeting back on.
		this.tgtBeh.enabled = false;
		this.anim.SetTrigger("defeat");
		this.charPref.characterController.applyPerk("invincibleShieldMecha", null, true);
		callback("propagate", null);
	}

	[LogicEngineMethod(null, new string[]
	{
		"propagate"
	})]
	public void rise(LEBCallMethod.MessageCallback callback)
	{
		this.anim.SetTrigger("rise");
		this.charPref.characterController.removePerk("invincibleShieldMecha", null, false);
		this.tgtBeh.enabled = true;
		callback("propagate", null);
	}

	[LogicEngineMethod(null, new string[]
	{
		"propagate"
	})]
	public void swordAttack(LEBCallMethod.MessageCallback callback)
	{
		this.anim.SetTrigger("swordAttack");
		callback("propagate", null);
	}

	[LogicEngineMethod(null, new string[]
	{
		"propagate"
	})]
	public void shieldSlam(LEBCallMethod.MessageCallback callback)
	{
		this.anim.SetTrigger("shieldSlam");
		callback("propagate", null);
	}

	[LogicEngineMethod(null, new string[]
	{
		"propagate"
	})]
	public void resetIdle(LEBCallMethod.MessageCallback callback)
	{
		this.anim.SetTrigger("resetAnimator");
		callback("propagate", null);
	}

	[LogicEngineMethod(null, new string[]
	{
		"propagate"
	})]
	public void setSwordFiringPoint(LEBCallMethod.MessageCallback callback)
	{
		// Only slot 0 of bulletFirePoints is replaced, and setBaseFiringPoint writes the same
		// slot, so the two calls toggle where the next shots leave from.
		this.charPref.bulletFirePoints[0] = this.swordFirePoint;
		callback("propagate", null);
	}

	[LogicEngineMethod(null, new string[]
	{
		"propagate"
	})]
	public void setBaseFiringPoint(LEBCallMethod.MessageCallback callback)
	{
		this.charPref.bulletFirePoints[0] = this.baseFirePoint;
		callback("propagate", null);
	}

	[LogicEngineMethod(null, new string[]
	{
		"propagate"
	})]
	public void fireShoulderMissileEffect(LEBCallMethod.MessageCallback callback)
	{
		Transform shoulder;
		if (this.alternateShoulder)
		{
			shoulder = this.leftShoulder;
		}
		else
		{
			shoulder = this.rightShoulder;
		}
		this.alternateShoulder = !this.alternateShoulder;
		// The effect spawns up to 0.2 off the shoulder on X and up to 0.1 on Y, always 0.1 on Z,
		// and is turned 180 degrees about Y.
		SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/missileFired", shoulder.position + new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), UnityEngine.Random.Range(-0.1f, 0.1f), 0.1f), Quaternion.Euler(0f, -180f, 0f), null);
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionAirS", shoulder.position, EvilAudioManager.LoopType.NoLoop);
		callback("propagate", null);
	}
}
