/*
 * Resolves everything that changes a character's health: direct hits, eaten items, and named area
 * effects that tick over time. Static tables turn an element int into a damage type and into stat
 * keys, which then index the CharacterController's stat groups (g_tier0, g_eating, g_contact,
 * g_walkOn). hit runs a fixed pipeline of denials, grace and dodge checks, crit, resistances,
 * difficulty scaling, stun, perks, mana shield and shared-health splitting, then changes health
 * through modifyHealth and handles death or hit reactions. The component starts disabled and does
 * nothing for area effects until init sets hasCharConnected, which addDamageReceiver does straight
 * away. Area effects stay alive only while re-registered every frame, because LateUpdate clears
 * their active flag after each pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DamageReceiver : MonoBehaviour
{
	/// <summary>
	/// Covers all twenty GameElementTypes members, so a cast int from 0 to 19 always resolves; any
	/// other value throws KeyNotFoundException.
	/// </summary>
	public static Dictionary<GameElementTypes, GameDamageTypes> damageTypeFromElementType;
	/// <summary>
	/// Base stat key for each damage type; callers add 4000 for the absorb percentage and 3000 for
	/// the specific reduction, so Fire (501) reads g_tier0[4501] and g_tier0[3501].
	/// </summary>
	public static Dictionary<GameDamageTypes, int> damageIntFromDamageType;
	/// <summary>
	/// Keyed by raw element int, and its values index g_eating, g_contact and g_walkOn. There are
	/// no entries for 1, 17, 18 or 19, so lookups with those elements throw KeyNotFoundException.
	/// </summary>
	public static Dictionary<int, int> elementIntFromElementType;
	public GameUnit gameUnit;
	public CharacterController characterController;
	public CharacterPrefab characterPrefab;
	/// <summary>
	/// Set only by init and cleared by Awake and deinit; while it is false, LateUpdate and
	/// registerAreaDamage return at once.
	/// </summary>
	public bool hasCharConnected;
	/// <summary>
	/// While either grace flag is set, a positive hit without BypassGracePeriod returns Avoided;
	/// hit treats the two flags the same.
	/// </summary>
	public bool gracePeriodActive;
	public bool hiddenGracePeriodActive;

	private bool _externalDeny;
	public bool externalDeny
	{
		get
		{
			// Reads true if either the local flag or the unit's stat is set, so setting false here
			// does not clear a denial that comes from the stat.
			return this._externalDeny || this.gameUnit[0xE][0xA5].asBool;
		}
		set
		{
			this._externalDeny = value;
		}
	}

	/// <summary>
	/// hit returns ExternalDeny for every hit while this is true, and applyHiddenDamage does
	/// nothing.
	/// </summary>
	public bool invulnerable
	{
		get { return this.characterPrefab.invulnerable; }
	}

	/// <summary>
	/// Blocks every hit type except TickingOverTime, so damage-over-time still lands.
	/// </summary>
	public bool avoidDirectDamage
	{
		get { return this.characterPrefab.avoidDirectDamage; }
	}

	/// <summary>
	/// When true, hit skips the stun step entirely, even with positive stunPower.
	/// </summary>
	public bool unstunnable
	{
		get { return this.characterPrefab.unstunnable; }
	}

	/// <summary>
	/// Receives the final damage after all reductions; hit passes it as a positive value, while
	/// eatHealing passes it as a negative point value.
	/// </summary>
	public event OnHealthModifiedSuffered onDamageBlink;

	public event OnHealthModifiedSuffered onHealingBlink;

	/// <summary>
	/// Gets the negated eat result: positive when the eaten item did damage, negative when it
	/// healed.
	/// </summary>
	public event OnHealthModifiedSuffered onEatenStuff;

	/// <summary>
	/// Raised for every hit on a non-decoration, before any denial, so listeners also see hits that
	/// are later denied, dodged or that heal.
	/// </summary>
	public event OnHealthModifiedSuffered onAnyHit;

	/// <summary>
	/// Raised by modifyHealth only when the pending change would bring health to zero or below;
	/// handlers can rewrite the amount by ref, for example to keep the character alive.
	/// </summary>
	public event OnPreDeath onPreDeath;

	public event OnFullDamageEffect onFullDamageEffect;

	/// <summary>
	/// Unity runs Awake inside AddComponent, so the component comes back disabled but connected;
	/// init expects a GameUnitConnector on the same GameObject.
	/// </summary>
	public static DamageReceiver addDamageReceiver(GameObject go)
	{
		DamageReceiver dr = go.AddComponent<DamageReceiver>();
		dr.init();
		return dr;
	}

	/// <summary>
	/// Goes element int to damage type to lowercase name; for example 12 (Lava) gives Fire and so
	/// "fire". True has no case and returns an empty string.
	/// </summary>
	public static string damageNameFromElement(int element)
	{
		GameElementTypes et = (GameElementTypes)element;
		switch (DamageReceiver.damageTypeFromElementType[et])
		{
			case GameDamageTypes.Physical:
				return "physical";
			case GameDamageTypes.Fire:
				return "fire";
			case GameDamageTypes.Ice:
				return "ice";
			case GameDamageTypes.Poison:
				return "poison";
			case GameDamageTypes.Energy:
				return "energy";
		}
		return string.Empty;
	}

	/// <summary>
	/// Maps a damage name, matched case-insensitively, back to the element int of the same-named
	/// enum member; "true" and unknown names fall back to 1 (Physical). A round trip loses the
	/// element: 12 (Lava) gives "fire", which gives back 5.
	/// </summary>
	public static int damageElementStringToIntFix(string damageTypeString)
	{
		switch (damageTypeString.ToLower())
		{
			case "physical":
				return 1;
			case "fire":
				return 5;
			case "ice":
				return 17;
			case "poison":
				return 16;
			case "energy":
				return 18;
		}
		return 1;
	}

	public static bool hasInflictedDamage(DamageOutcome dout, int? initialImpactPower = null)
	{
		// A zero-power hit that ended with the enum's zero value counts as inflicted.
		if (initialImpactPower.HasValue && initialImpactPower.Value == 0 && dout == default(DamageOutcome))
		{
			return true;
		}
		// Otherwise only the four outcomes that changed health count; Absorbed, Dodged, Avoided
		// and ExternalDeny do not.
		if (dout == DamageOutcome.Hit || dout == DamageOutcome.Killed || dout == DamageOutcome.CriticalHit || dout == DamageOutcome.CriticalKilled)
		{
			return true;
		}
		return false;
	}

	private void Awake()
	{
		// Starting disabled keeps LateUpdate idle until registerAreaDamage enables the component.
		base.enabled = false;
		this.hasCharConnected = false;
	}

	public void init()
	{
		this.characterController = base.GetComponent<CharacterController>();
		this.gameUnit = base.GetComponent<GameUnitConnector>().gameUnit;
		this.hasCharConnected = true;
	}

	public void deinit()
	{
		// Drops every pending area effect; registerAreaDamage ignores new ones until init runs
		// again.
		this.areaDamages.Clear();
		this.hasCharConnected = false;
		base.enabled = false;
	}
	public bool isElementEatingHarmful(int element)
	{
		// Throws for elements with no stat key; a true g_eating stat means the character can eat
		// this element safely.
		int stat = DamageReceiver.elementIntFromElementType[element];
		if (characterController.g_eating[stat].asBool)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Same test as the int overload, but any failed lookup logs an error and returns false, so the
	/// item is treated as harmless.
	/// </summary>
	public bool isElementEatingHarmful(EatableBehaviour eatable)
	{
		try
		{
			int stat = DamageReceiver.elementIntFromElementType[eatable.element];
			if (characterController.g_eating[stat].asBool)
			{
				return false;
			}
		}
		catch
		{
			Debug.LogError("Error: eatable item \"" + eatable.name + "\" has non-existant element");
			return false;
		}
		return true;
	}

	/// <summary>
	/// Absorbed elements count as harmful only when armor is counted as damage; otherwise a true
	/// g_contact stat means contact is safe. One-argument calls bind to the overload below, because
	/// C# prefers the candidate that needs no default arguments.
	/// </summary>
	public bool isElementContactHarmful(int element, bool considerArmorAsDamage = false)
	{
		if (this.wouldElementBeAbsorbed(element))
		{
			if (considerArmorAsDamage)
			{
				return true;
			}
			return false;
		}
		if (characterController.g_contact[DamageReceiver.elementIntFromElementType[element]].asBool)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Finds the element's stat by scanning the group's keys: harmful only if the key is present
	/// and false, and a stat missing from the group counts as harmless.
	/// </summary>
	public bool isElementContactHarmful(int element)
	{
		if (this.wouldElementBeAbsorbed(element))
		{
			return false;
		}
		int elementStat = DamageReceiver.elementIntFromElementType[element];
		TorletraStatGroup group = characterController.g_contact;
		foreach (int stat in group.stats.Keys)
		{
			if (stat == elementStat && !group.stats[stat].asBool)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Element to damage type to base key plus 4000; for example Water gives Ice (502), so
	/// g_tier0[4502] at 100 or more means absorbed. hit reads the same stat as a percentage cut.
	/// </summary>
	public bool wouldElementBeAbsorbed(int element)
	{
		GameDamageTypes gdt = DamageReceiver.damageTypeFromElementType[(GameElementTypes)element];
		int intDamage = DamageReceiver.damageIntFromDamageType[gdt];
		if (characterController.g_tier0[intDamage + 4000].asFloat >= 100f)
		{
			return true;
		}
		return false;
	}

	public bool isElementWalkable(int element)
	{
		int elementStat = DamageReceiver.elementIntFromElementType[element];
		return characterController.g_walkOn[elementStat].asBool;
	}

	/// <summary>
	/// amount is a percentage of max health. For example, with amount 20, max health 150 and a
	/// multiplier of 1, a safe item heals round(20*0.01*150) = 30, while a harmful one deals 30. It
	/// returns Hit for harm, Killed at zero health and Absorbed otherwise, including zero and
	/// healing.
	/// </summary>
	public DamageOutcome eatHealing(float amount, int element, string perksToApply)
	{
		int playerDamage = Mathf.RoundToInt(amount);
		GameDamageTypes gameDType = DamageReceiver.damageTypeFromElementType[(GameElementTypes)element];
		bool isCrit = false;
		if (playerDamage != 0)
		{
			bool isDamage = false;
			if (this.isElementEatingHarmful(element))
			{
				isDamage = true;
				// Harmful items flip the sign and skip incomingHealingMultiplier.
				playerDamage = -playerDamage;
			}
			else
			{
				// A negative healing multiplier turns the heal into damage, taking the damage
				// branch below.
				playerDamage = Mathf.RoundToInt((float)playerDamage * characterController.incomingHealingMultiplier);
				if (playerDamage < 0)
				{
					isDamage = true;
				}
			}
			if (isDamage)
			{
				// The percent-to-points conversion comes after the sign is decided, so points keep
				// the sign: -20 becomes -30 at 150 max health.
				playerDamage = Mathf.RoundToInt(playerDamage * 0.01f * characterController.maxHealthPoints);
				if (this.onDamageBlink != null)
				{
					this.onDamageBlink(playerDamage, characterController);
				}
				if (this.onFullDamageEffect != null)
				{
					this.onFullDamageEffect(playerDamage, gameDType, 0f, characterController, false, DamageDealer.HitFlags.None);
				}
				if (!characterController.blockHitAnimation)
				{
					characterController.anim.SetTrigger("hit");
				}
				EvilAudioManager.Self.PlaySFX3D("3DSOUND", "eatBad", base.transform.position);
				isCrit = true;
			}
			else
			{
				playerDamage = Mathf.RoundToInt(playerDamage * 0.01f * characterController.maxHealthPoints);
				if (this.onHealingBlink != null)
				{
					this.onHealingBlink(playerDamage, characterController);
				}
				EvilAudioManager.Self.PlaySFX3D("3DSOUND", "eatGood", base.transform.position);
			}
			// The flying number shows the signed point value, negative for damage.
			FlyingNumbersGui.createDamage(characterController.characterPrefab.flyingNumbers.position, playerDamage, gameDType, false, characterController.flyingNumberSide);
		}
		else
		{
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", "eatGood", base.transform.position);
		}
		if (this.onEatenStuff != null)
		{
			this.onEatenStuff(-playerDamage, characterController);
		}
		if (!perksToApply.IsNullOrEmpty())
		{
			// Eaten perks are applied with the character itself as the source, unlike hit, which
			// passes the dealer's unit.
			foreach (Perk p in characterController.applyPerks(perksToApply, characterController))
			{
				if (p.perkNotified)
				{
					foreach (string eachIcon in p.perkIcons.Split(','))
					{
						FlyingNumbersGui.createFlyingIcon(characterController.characterPrefab.flyingNumbers.position, eachIcon, characterController.flyingNumberSide);
					}
				}
			}
		}
		bool hasKilledPlayer = this.modifyHealth(playerDamage, characterController);
		if (hasKilledPlayer)
		{
			// A death from eating credits no killer.
			characterController.die(null);
			return DamageOutcome.Killed;
		}
		if (isCrit)
		{
			return DamageOutcome.Hit;
		}
		else
		{
			return DamageOutcome.Absorbed;
		}
	}

	/// <summary>
	/// positive impactPower is damage, while zero or negative is healing scaled by
	/// incomingHealingMultiplier. The steps run in a fixed order, and each early return skips every
	/// later step, including perks and stun.
	/// </summary>
	public DamageOutcome hit(int impactPower, int stunPower, string perksToApply, int damagingElement, CharacterController trueDealer, GameUnit trueDealerGameUnit, DamageDealerTypes myType, DamageDealer.HitFlags flags = DamageDealer.HitFlags.None, float stopTimeInflicted = 0f)
	{
		if (characterController.characterType == CharacterController.CharacterType.Decoration)
		{
			// Decorations ignore all modifiers: any positive hit destroys them through
			// suicideCharacter.
			if (impactPower > 0)
			{
				characterController.suicideCharacter();
				return DamageOutcome.Killed;
			}
			else
			{
				return DamageOutcome.ExternalDeny;
			}
		}
		bool showNotifications = !(flags.HasFlag(DamageDealer.HitFlags.AvoidNotifications));
		if (this.onAnyHit != null)
		{
			this.onAnyHit(impactPower, trueDealer);
		}
		if (this.invulnerable || (this.avoidDirectDamage && (myType != DamageDealerTypes.TickingOverTime)))
		{
			return DamageOutcome.ExternalDeny;
		}
		// The scripted-dialog flag lets a hit pass externalDeny, but never reaches a dead
		// character.
		if (characterController.isDead() || ((this.externalDeny) && (!flags.HasFlag(DamageDealer.HitFlags.IsScriptedDialog))))
		{
			return DamageOutcome.ExternalDeny;
		}
		GameDamageTypes thisDamageType = DamageReceiver.damageTypeFromElementType[(GameElementTypes)damagingElement];
		int intDamage = DamageReceiver.damageIntFromDamageType[thisDamageType];
		// Keeps the raw power, so the flying number at the end still appears when reductions cut
		// the hit to zero.
		int originalDamage = impactPower;
		bool isCrit = false;
		// Marks hits forwarded by the shared-health split; they skip difficulty scaling and are
		// not split again, so forwarding does not recurse.
		bool isSharedDamage = (flags & DamageDealer.HitFlags.IsSharedHealthDamage) == DamageDealer.HitFlags.IsSharedHealthDamage;
		if (impactPower > 0)
		{
			if (this.gracePeriodActive)
			{
				if (!flags.HasFlag(DamageDealer.HitFlags.BypassGracePeriod))
				{
					if (showNotifications)
					{
						FlyingNumbersGui.createOnomatopoeia(characterController.characterPrefab.flyingNumbers.position, CatalogManager.Self["Avoided"], GameOptions.Self.dodgeAuxColor);
					}
					return DamageOutcome.Avoided;
				}
			}
			if (this.hiddenGracePeriodActive)
			{
				if (!flags.HasFlag(DamageDealer.HitFlags.BypassGracePeriod))
				{
					if (showNotifications)
					{
						FlyingNumbersGui.createOnomatopoeia(characterController.characterPrefab.flyingNumbers.position, CatalogManager.Self["Avoided"], GameOptions.Self.dodgeAuxColor);
					}
					return DamageOutcome.Avoided;
				}
			}
			// Dodge needs three things: the hit is dodgeable, the roll succeeds, and the element
			// is not absorbed. The roll runs before the absorb check, so the random draw is used
			// even for absorbed elements.
			if (!(flags & DamageDealer.HitFlags.CannotBeDodged).HasFlag(DamageDealer.HitFlags.CannotBeDodged) && this.rollDodge(trueDealer) && !this.wouldElementBeAbsorbed(damagingElement))
			{
				if ((characterController.hasAnimFlag(CharacterController.AnimationSubsets.Suffer)) && (!characterController.blockHitAnimation) && (characterController.hasAnimFlag(CharacterController.AnimationSubsets.Dead_Carry_Fly_HitIndex_Dodge_Hurt)))
				{
					characterController.anim.SetTrigger("dodge");
				}
				FlyingNumbersGui.createOnomatopoeia(characterController.characterPrefab.flyingNumbers.position, CatalogManager.Self["Dodged"], GameOptions.Self.dodgeAuxColor);
				EvilAudioManager.Self.PlaySFX3D("3DSOUND", "dodge", base.transform.position);
				characterController.onDodgeEvent(characterController, flags);
				return DamageOutcome.Dodged;
			}
			// Crits need a known dealer, because rollCritical reads the dealer's criticalChance.
			if (!(trueDealer == null) && !(flags & DamageDealer.HitFlags.CannotBeCritical).HasFlag(DamageDealer.HitFlags.CannotBeCritical))
			{
				isCrit = this.rollCritical(trueDealer);
			}
			if (trueDealer != null)
			{
				// The dealer may rewrite power, perks, damage type, crit and flags before any
				// scaling. Resistances use the rewritten type, but the later onFullDamageEffect
				// call re-derives the type from damagingElement.
				trueDealer.onPreProcessingDamageEvent(ref impactPower, ref perksToApply, ref thisDamageType, ref isCrit, ref flags, this.characterController);
			}
			if (isCrit)
			{
				FlyingNumbersGui.createOnomatopoeia(characterController.characterPrefab.flyingNumbers.position, CatalogManager.Self["CriticalStrike"], GameOptions.Self.criticalAuxColor);
				// The crit multiplier comes from the receiver's brutalityMultiplier, not the
				// dealer's.
				impactPower = Mathf.RoundToInt(impactPower * this.characterController.brutalityMultiplier);
				CameraController.Self.shakeCamera(0.5f, ShakeClass.Buzz);
				if (trueDealer != null)
				{
					trueDealer.onCriticalEvent(characterController, flags);
				}
			}
			// True damage skips resistances unless the target is trueDamageImmune. For example:
			// power 100, g_tier0[4000] 10 and [4501] 20 cut 30, leaving 70; then [3000] 25 gives
			// 100/125 = 0.8, so round(70*0.8) = 56.
			if (thisDamageType != GameDamageTypes.True || this.characterController.trueDamageImmune)
			{
				int terrainDmg = Mathf.RoundToInt(impactPower * (0.01f * (characterController.g_tier0[4000].asFloat + characterController.g_tier0[intDamage + 4000].asFloat)));
				impactPower -= terrainDmg;
				if (impactPower > 0)
				{
					float percentageDamageReduction = 100f / (100f + this.characterController.g_tier0[3000].asFloat);
					float percentageSpecificReduction = 100f / (100f + this.characterController.g_tier0[intDamage + 3000].asFloat);
					impactPower = Mathf.RoundToInt(impactPower * percentageDamageReduction * percentageSpecificReduction);
				}
			}
			if (impactPower <= 0)
			{
				// Fully absorbed hits get NoHitAnimation, which suppresses onFullDamageEffect and
				// the hit animation further down.
				flags |= DamageDealer.HitFlags.NoHitAnimation;
			}
			else
			{
				// Scaling applies only to players outside the arena. Damage from another player
				// uses friendlyFireMultiplier; self-damage and non-player damage use the
				// difficulty multiplier.
				if (!isSharedDamage && characterController.characterType == CharacterController.CharacterType.Player && ArenaGameplay.Self == null)
				{
					// Not immune to damage and is player - difficulty inflation
					if (trueDealer != null && trueDealer.characterType == CharacterController.CharacterType.Player && this.characterController != trueDealer)
					{
						impactPower = Mathf.RoundToInt((float)impactPower * GameOptions.Self.friendlyFireMultiplier);
					}
					else
					{
						impactPower = Mathf.RoundToInt((float)impactPower * GameDifficulty.currentDifficulty.damageToPlayerMultiplier);
					}
				}
			}
			// Stunned targets on the ground take stunnedDamageModifier times the damage.
			if (this.characterController.isStunned() && !characterController.flying)
			{
				impactPower = Mathf.RoundToInt((float)impactPower * characterController.stunnedDamageModifier);
			}
			if (this.onDamageBlink != null)
			{
				// Fires even when reductions left zero or less.
				this.onDamageBlink(impactPower, trueDealer);
			}
			if ((this.onFullDamageEffect != null) && (!flags.HasFlag(DamageDealer.HitFlags.NoHitAnimation)))
			{
				this.onFullDamageEffect(impactPower, DamageReceiver.damageTypeFromElementType[(GameElementTypes)damagingElement], stopTimeInflicted, trueDealer, isCrit, flags);
			}
		}
		bool isStunned = false;
		// Reached both by healing input and by hits cut to zero or below; only a negative result
		// after the multiplier raises onHealingBlink.
		if (impactPower <= 0)
		{
			//Has healing multipliers?
			impactPower = Mathf.RoundToInt((float)impactPower * characterController.incomingHealingMultiplier);
			if (impactPower < 0 && this.onHealingBlink != null)
			{
				this.onHealingBlink(impactPower, trueDealer);
			}
		}
		else if (stunPower > 0 && !this.unstunnable && !characterController.isStunned())
		{
			// Stun needs real damage, a character that can be stunned, and one not already
			// stunned.
			isStunned = characterController.stun(stunPower);
			if (isStunned && characterController.hasAnimFlag(CharacterController.AnimationSubsets.Suffer))
			{
				// A new stun cancels any pending hit trigger.
				characterController.anim.ResetTrigger("hit");	//interruption kills animation playing
			}
		}
		if (!perksToApply.IsNullOrEmpty())
		{
			// Perks land even on absorbed hits, sourced from the dealer's unit; only the icons are
			// hidden by AvoidNotifications.
			foreach (Perk p in characterController.applyPerks(perksToApply, trueDealerGameUnit))
			{
				if (p.perkNotified && showNotifications)
				{
					foreach (string eachIcon in p.perkIcons.Split(','))
					{
						if (showNotifications)
						{
							FlyingNumbersGui.createFlyingIcon(characterController.characterPrefab.flyingNumbers.position, eachIcon, characterController.flyingNumberSide);
						}
					}
				}
			}
		}
		int manaTaken = 0;
		// Mana soaks damage first. For example, 30 mana against 50 damage takes all 30 mana and
		// leaves 20 damage.
		if (impactPower > 0 && characterController.manaShieldEnabled)
		{
			if (characterController.manaPoints >= impactPower)
			{
				manaTaken = impactPower;
				characterController.manaPoints -= impactPower;
				impactPower = 0;
			}
			else
			{
				manaTaken = characterController.manaPoints;
				impactPower -= characterController.manaPoints;
				characterController.manaPoints = 0;
			}
		}
		// Splitting needs a linked target with at least two links and damage no smaller than the
		// link count, so each share is at least 1. The division is on ints and truncates: 10
		// damage over 3 links gives 3 each.
		if (impactPower >= HealthLinkScript.sharedHealthPlayers.Count && !isSharedDamage && HealthLinkScript.sharedHealthPlayers.Count > 1 && HealthLinkScript.sharedHealthPlayers.Contains(characterController))
		{
			impactPower = Mathf.RoundToInt(impactPower / HealthLinkScript.sharedHealthPlayers.Count);
			foreach (CharacterController cc in HealthLinkScript.sharedHealthPlayers)
			{
				if (cc != characterController)
				{
                    // Forwarded shares use element 19 (True) and flags that block dodge, crit,
                    // animation and re-splitting, and this character is credited as the dealer.
                    DamageDealer.dealGenericDamage(cc.damageReceiver, impactPower, 0, string.Empty, 19, characterController, characterController.connector.gameUnit, DamageDealerTypes.Logic, DamageDealer.HitFlags.NoHitAnimation | DamageDealer.HitFlags.CannotBeDodged | DamageDealer.HitFlags.CanDamageStunned | DamageDealer.HitFlags.DontWakeStunned | DamageDealer.HitFlags.CannotBeCritical | DamageDealer.HitFlags.IsSharedHealthDamage);
				}
			}
		}
		// Damage is passed as a negative change, so leftover negative power heals.
		bool hasKilled = this.modifyHealth(-impactPower, trueDealer);
		if (originalDamage != 0 && showNotifications)
		{
			// The number shown includes the mana-soaked part: the 50-damage example shows -50.
			FlyingNumbersGui.createDamage(characterController.characterPrefab.flyingNumbers.position, -impactPower - manaTaken, thisDamageType, isCrit, characterController.flyingNumberSide);
		}
		if (hasKilled)
		{
			// Slam deaths notify the victim before the killer's event and before die runs.
			if (myType == DamageDealerTypes.Slam)
			{
				characterController.onSlammedDeathEvent(trueDealer, flags);
			}
			if (trueDealer != null)
			{
				trueDealer.onKilledTargetEvent(characterController, flags);
			}
			characterController.die(trueDealer);
			// In the arena, a player's death shakes the camera and lets a living player killer
			// taunt.
			if (ArenaGameplay.Self != null)
			{
				if (characterController.characterType == CharacterController.CharacterType.Player)
				{
					CameraController.Self.shakeCamera(0.5f, ShakeClass.Buzz);
					if (trueDealer != null && trueDealer.characterType == CharacterController.CharacterType.Player && !trueDealer.isDead())
					{
						trueDealer.sayPrivateTaunt();
					}
				}
			}
			else
			{
				if (characterController.characterType != CharacterController.CharacterType.Decoration)
				{
					if (characterController.characterType == CharacterController.CharacterType.Player)
					{
						CameraController.Self.shakeCamera(0.5f, ShakeClass.Buzz);
						if (trueDealer != null)
						{
							if (trueDealer.characterType == CharacterController.CharacterType.Player)
							{
								if (!trueDealer.isDead()) trueDealer.sayGenericSorry();
							}
							else
							{
								if (!trueDealer.isDead()) trueDealer.sayGenericTaunt(this.characterController);
							}
						}
					}
					else
					{
						if (trueDealer != null && trueDealer.characterType == CharacterController.CharacterType.Player)
						{
							// Range(0, 100) on ints yields 0 to 99, so a non-crit kill taunts 3
							// times in 100.
							if (isCrit || (UnityEngine.Random.Range(0, 100) <= 2 && !trueDealer.isDead()))
							{
								trueDealer.sayPrivateTaunt();
							}
						}
					}
				}
			}
			if (isCrit)
			{
				return DamageOutcome.CriticalKilled;
			}
			return DamageOutcome.Killed;
		}
		if (isStunned)
		{
			characterController.onStunnedEvent();
		}
		// Applies to targets already stunned before this hit, not ones stunned by it. Non-players
		// lose 20% of their stun amount per hit unless DontWakeStunned is set, and a positive hit
		// here returns Hit with no hit animation.
		if (characterController.isStunned() && !isStunned && !characterController.flying)
		{
			//Hits when stunned, don't wake up
			if (!flags.HasFlag(DamageDealer.HitFlags.DontWakeStunned) && characterController.characterType != CharacterController.CharacterType.Player)
			{
				this.characterController.currentStunAmount *= 0.8f;
			}
			if (impactPower <= 0)
			{
				return DamageOutcome.Absorbed;
			}
		}
		else
		{
			// A hit that stunned but was then fully soaked by mana still falls through to Hit.
			if (impactPower <= 0)
			{
				if (!isStunned)
				{
					return DamageOutcome.Absorbed;
				}
			}
			else
			{
				if (!isStunned && (!flags.HasFlag(DamageDealer.HitFlags.NoHitAnimation)))
				{
					if (characterController.flying)
					{
						if (characterController.hasAnimFlag(CharacterController.AnimationSubsets.Dead_Carry_Fly_HitIndex_Dodge_Hurt))
						{
							characterController.anim.SetTrigger("hurt");
						}
					}
					else
					{
						if ((characterController.hasAnimFlag(CharacterController.AnimationSubsets.Suffer))
							 && (characterController.characterType != CharacterController.CharacterType.Boss)
							 && (!characterController.blockHitAnimation))
						{
							// Maps stop time to a hit index: above 0.7 gives 3, above 0.5 gives 2,
							// above 0.3 gives 1, and 0 otherwise, so 0.6 gives 2. Bosses never
							// play this animation.
							float outHit = 0;
							if (stopTimeInflicted > 0.7f)
							{
								outHit = 3;
							}
							else if (stopTimeInflicted > 0.5f)
							{
								outHit = 2;
							}
							else if (stopTimeInflicted > 0.3f)
							{
								outHit = 1;
							}
							if (characterController.hasAnimFlag(CharacterController.AnimationSubsets.Dead_Carry_Fly_HitIndex_Dodge_Hurt))
							{
								characterController.anim.SetFloat("stopTimeHitIndex", outHit);
							}
							characterController.anim.SetTrigger("hit");
						}
					}
				}
			}
		}
		if (isCrit)
		{
			return DamageOutcome.CriticalHit;
		}
		else
		{
			return DamageOutcome.Hit;
		}
	}

	/// <summary>
	/// Health is not clamped, so it can go negative. The result is true whenever health ends at
	/// zero or below, even if onPreDeath changed the amount.
	/// </summary>
	private bool modifyHealth(int amount, CharacterController trueDealer)
	{
		if (this.onPreDeath != null)
		{
			if (characterController.healthPoints + amount <= 0)
			{
				this.onPreDeath(ref amount, trueDealer);
			}
		}
		characterController.healthPoints += amount;
		return characterController.healthPoints <= 0;
	}

	/// <summary>
	/// Bypasses every modifier, outcome, event other than onPreDeath, and notification; only
	/// invulnerable blocks it, and the death credits no killer.
	/// </summary>
	public void applyHiddenDamage(int amount, CharacterController trueDealer)
	{
		if (this.invulnerable)
			return;

		bool hasKilled = this.modifyHealth(-amount, trueDealer);
		if (hasKilled)
		{
			characterController.die(null);
		}
	}

	private bool rollDodge(CharacterController trueDealer)
	{
		float dodgeChance = characterController.dodgeChance;
		if (dodgeChance <= 0f)
			return false;

		// dodgeChance is on a 0-1000 scale: Range(0, 1000) on ints yields 0 to 999, so 50 means
		// 5%, and 1000 or more always dodges.
		return (UnityEngine.Random.Range(0, 1000) < dodgeChance);
	}

	private bool rollCritical(CharacterController trueDealer)
	{
		// Same 0-1000 scale as dodge, read from the dealer.
		return (UnityEngine.Random.Range(0, 1000) < trueDealer.criticalChance);
	}

	/// <summary>
	/// One entry per areaName; registerAreaDamage keeps the names unique.
	/// </summary>
	private List<AreaDamage> areaDamages = new List<AreaDamage>();

	private void LateUpdate()
	{
		if (!hasCharConnected)
			return;

		if (this.areaDamages.Count == 0)
		{
			base.enabled = false;
			return;
		}
		for (int x = 0; x < this.areaDamages.Count; x++)
		{
			if (this.areaDamages[x].active)
			{
				// Uses the gameplay timer's delta, so area ticks follow that timer rather than
				// real frame time.
				this.areaDamages[x].currentTickTime += EvilTimer.gameplayTimer.deltaTime;
				if (this.areaDamages[x].currentTickTime >= this.areaDamages[x].tickPeriod)
				{
					// Resetting to zero drops any overshoot. For example, with a 0.5 period and a
					// 0.2 delta, it fires at 0.6 and the extra 0.1 is lost.
					this.areaDamages[x].currentTickTime = 0f;
					if (this.areaDamages[x].onTick != null)
					{
						this.areaDamages[x].onTick(this);
					}
				}
				// Clearing the flag means an entry not re-registered before the next LateUpdate is
				// removed then.
				this.areaDamages[x].active = false;
			}
			else
			{
				this.areaDamages.Remove(this.areaDamages[x]);
				// Stepping the index back after removal keeps the loop from skipping the entry
				// that shifted into this slot.
				x--;
			}
		}
	}

	/// <summary>
	/// A matching name only reactivates the existing entry, keeping its elapsed time, period and
	/// callback, and the new object is discarded; an unknown name is appended.
	/// </summary>
	public void registerAreaDamage(AreaDamage areaDamage)
	{
		if (!hasCharConnected)
			return;

		base.enabled = true;
		bool found = false;
		for (int x = 0; x < this.areaDamages.Count; x++)
		{
			if (this.areaDamages[x].areaName == areaDamage.areaName)
			{
				found = true;
				this.areaDamages[x].active = true;
				break;
			}
		}
		if (found == false)
		{
			this.areaDamages.Add(areaDamage);
		}
	}

	/// <summary>
	/// Rewrites a pending hit into a fixed-size strike. In the arena, power becomes max health plus
	/// 1. Outside it, players and bullies take half their max health, bosses 20% (200 max gives
	/// 40), pawns max plus 1, and other types keep their power. The hit then becomes True damage
	/// and cannot crit.
	/// </summary>
	public static void makeMortalStrike(ref int impactPower, ref DamageReceiver.GameDamageTypes damagingElement, ref DamageDealer.HitFlags flags, CharacterController target)
	{
		if (ArenaGameplay.Self != null)
		{
			impactPower = target.maxHealthPoints + 1;
		}
		else
		{
			switch (target.characterType)
			{
				case CharacterController.CharacterType.Player:

					impactPower = Mathf.RoundToInt(target.maxHealthPoints * 0.5f);
					break;
				case CharacterController.CharacterType.Boss:

					impactPower = Mathf.RoundToInt(target.maxHealthPoints * 0.2f);
					break;
				case CharacterController.CharacterType.Bully:

					impactPower = Mathf.RoundToInt(target.maxHealthPoints * 0.5f);
					break;
				case CharacterController.CharacterType.Pawn:

					impactPower = target.maxHealthPoints + 1;
					break;
			}
		}
		damagingElement = GameDamageTypes.True;
		flags |= DamageDealer.HitFlags.CannotBeCritical;
	}

	/// <summary>
	/// The int values 0 to 19 are stored and passed around as raw element ints (5, 16, 17, 18 and
	/// 19 appear elsewhere), so reordering members changes their meaning.
	/// </summary>
	public enum GameElementTypes : int
	{
		None,
		Physical,
		Mineral,
		Slime,
		Magic,
		Fire,
		Science,
		Air,
		Electronics,
		Meat,
		Plant,
		Water,
		Lava,
		Energon,
		Mud,
		Caramel,
		Poison,
		Ice,
		Energy,
		True
	}

	public enum GameDamageTypes : int
	{
		Physical,
		Fire,
		Ice,
		Poison,
		Energy,
		True
	}
	/// <summary>
	/// Equality and hash by the underlying int, supplied to the lookup tables built below.
	/// </summary>
	public struct GameElementTypesComparer : IEqualityComparer<GameElementTypes>
	{
		public bool Equals(GameElementTypes x, GameElementTypes y)
		{
			return x == y;
		}

		public int GetHashCode(GameElementTypes x)
		{
			return (int)x;
		}
	}

	public struct GameDamageTypesComparer : IEqualityComparer<GameDamageTypes>
	{
		public bool Equals(GameDamageTypes x, GameDamageTypes y)
		{
			return x == y;
		}

		public int GetHashCode(GameDamageTypes x)
		{
			return (int)x;
		}
	}

	/// <summary>
	/// Runs once before the class is first used, so the tables exist before any static helper or
	/// instance method reads them.
	/// </summary>
	static DamageReceiver()
	{
		Dictionary<GameElementTypes, GameDamageTypes> elementByDamageType = new Dictionary<GameElementTypes, GameDamageTypes>(default(GameElementTypesComparer));
		elementByDamageType.Add(GameElementTypes.None, GameDamageTypes.Physical);
		elementByDamageType.Add(GameElementTypes.Mineral, GameDamageTypes.Physical);
		elementByDamageType.Add(GameElementTypes.Slime, GameDamageTypes.Poison);
		elementByDamageType.Add(GameElementTypes.Magic, GameDamageTypes.Energy);
		elementByDamageType.Add(GameElementTypes.Fire, GameDamageTypes.Fire);
		elementByDamageType.Add(GameElementTypes.Science, GameDamageTypes.Energy);
		elementByDamageType.Add(GameElementTypes.Air, GameDamageTypes.Physical);
		elementByDamageType.Add(GameElementTypes.Electronics, GameDamageTypes.Energy);
		elementByDamageType.Add(GameElementTypes.Meat, GameDamageTypes.Physical);
		elementByDamageType.Add(GameElementTypes.Plant, GameDamageTypes.Physical);
		elementByDamageType.Add(GameElementTypes.Water, GameDamageTypes.Ice);
		elementByDamageType.Add(GameElementTypes.Lava, GameDamageTypes.Fire);
		elementByDamageType.Add(GameElementTypes.Energon, GameDamageTypes.Energy);
		elementByDamageType.Add(GameElementTypes.Mud, GameDamageTypes.Physical);
		elementByDamageType.Add(GameElementTypes.Caramel, GameDamageTypes.Physical);
		elementByDamageType.Add(GameElementTypes.Poison, GameDamageTypes.Poison);
		elementByDamageType.Add(GameElementTypes.Physical, GameDamageTypes.Physical);
		elementByDamageType.Add(GameElementTypes.Energy, GameDamageTypes.Energy);
		elementByDamageType.Add(GameElementTypes.Ice, GameDamageTypes.Ice);
		elementByDamageType.Add(GameElementTypes.True, GameDamageTypes.True);
		DamageReceiver.damageTypeFromElementType = elementByDamageType;
		Dictionary<GameDamageTypes, int> intFromDamageType = new Dictionary<GameDamageTypes, int>(default(GameDamageTypesComparer));
		intFromDamageType.Add(GameDamageTypes.True, 505);
		intFromDamageType.Add(GameDamageTypes.Physical, 500);
		intFromDamageType.Add(GameDamageTypes.Fire, 501);
		intFromDamageType.Add(GameDamageTypes.Ice, 502);
		intFromDamageType.Add(GameDamageTypes.Energy, 504);
		intFromDamageType.Add(GameDamageTypes.Poison, 503);
		DamageReceiver.damageIntFromDamageType = intFromDamageType;
		Dictionary<int, int> intFromElement = new Dictionary<int, int>();
		// Several elements share a stat key; for example 0 (None) and 2 (Mineral) both use 23.
		intFromElement.Add(0, 23);
		intFromElement.Add(2, 23);
		intFromElement.Add(3, 30);
		intFromElement.Add(4, 32);
		intFromElement.Add(5, 501);
		intFromElement.Add(6, 31);
		intFromElement.Add(7, 26);
		intFromElement.Add(8, 27);
		intFromElement.Add(9, 28);
		intFromElement.Add(10, 22);
		intFromElement.Add(11, 24);
		intFromElement.Add(12, 34);
		intFromElement.Add(13, 39);
		intFromElement.Add(14, 36);
		intFromElement.Add(15, 38);
		intFromElement.Add(16, 503);
		DamageReceiver.elementIntFromElementType = intFromElement;
	}

	public delegate void OnFullDamageEffect(int damage, GameDamageTypes damageType, float stopTimeInflicted, CharacterController trueDealer, bool isCriticalHit, DamageDealer.HitFlags flags);

	public delegate void OnHealthModifiedSuffered(int amount, CharacterController trueDealer);

	/// <summary>
	/// amount is passed by ref so handlers can change the health change before modifyHealth applies
	/// it.
	/// </summary>
	public delegate void OnPreDeath(ref int amount, CharacterController trueDealer);
}
