/*
 * Runs the shared life cycle of a pooled projectile. Activation resets physics and lifetime, and
 * owner setup fixes which tags it can hit and which colliders it ignores. Trigger contacts then
 * deal damage or end the bullet. Most ending paths only raise the destroy flag; the next Update
 * clears hit lists, rolls the optional death loot, unregisters from the owner and hands the object
 * back to the scene manager. Subclasses plug in through the _Start, _Stop, _Update, _FixedUpdate
 * and quad-tree hooks; only _Update and _FixedUpdate are skipped while paused.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletBehaviour : MonoBehaviour
{
	public enum WallHitPolicy
	{
		Ignore,
		Collide,
		Kill
	}

	public Rigidbody myRigidbody;

	public Collider myCollider;

	public string auxiliarySfx;

	public DamageDealer.HitFlags specialHitFlags;

	/// <summary>
	/// Only Kill changes behaviour here: touching a map, map-decoration or liquid layer kills the
	/// bullet. Ignore and Collide both fall through to the damage-receiver lookup.
	/// </summary>
	public BulletBehaviour.WallHitPolicy wallHitPolicy;

	protected string[] hitTags;

	[HideInInspector]
	public string bulletName = string.Empty;

	[HideInInspector]
	public int impactPower;

	[HideInInspector]
	public int stunPower;

	[HideInInspector]
	public string onHitPerks = string.Empty;

	[HideInInspector]
	public float stopTimeInflicted;

	/// <summary>
	/// Receivers actually damaged; its count is compared with numberOfAllowedHits.
	/// </summary>
	protected List<DamageReceiver> targetsHit = new List<DamageReceiver>();

	/// <summary>
	/// Every receiver already examined by OnTriggerEnter, hit or not, so each is processed at most
	/// once until the destroy pass clears the list.
	/// </summary>
	protected List<DamageReceiver> targetsCollisionManaged = new List<DamageReceiver>();

	/// <summary>
	/// Owner colliders filled by initHittableTags and cleared on pool deactivation.
	/// </summary>
	protected List<Collider> collidersToAvoid = new List<Collider>();

	[SerializeField]
	private DamageReceiver.GameElementTypes bulletElementType;

	/// <summary>
	/// -1 means no override, and bulletElement then falls back to the serialized bulletElementType.
	/// </summary>
	private int _bulletElement = -1;

	public List<string> muzzleEffect;

	public List<string> hitEffect;

	public string bulletHitSfx = string.Empty;

	public List<string> decalEffect;

	public float decalFixedDimension;

	public List<string> zoneEffect;

	/// <summary>
	/// Offset added to the bullet position for every spawned effect.
	/// </summary>
	protected static Vector3 effectLocation = new Vector3(0f, 0.05f, 0.05f);

	public float limitHitEffectAngle = 180f;

	public bool explosive;

	public ExplosionBehaviour.AreaOfEffect explosionAreaOfEffect;

	public ExplosionBehaviour.ExplosionType explosionType;

	/// <summary>
	/// When set, the lifetime countdown in Update never ends the bullet.
	/// </summary>
	protected bool disableDestroyTimer;

	public string onDeathLootTable;

	/// <summary>
	/// 0 means no limit on the number of damaged targets.
	/// </summary>
	public int numberOfAllowedHits;

	public bool bulletCanHitOwner;

	protected bool destroy;

	protected float destroyTimer;

	protected bool keepAliveOutOfQuadTree;

	protected bool bulletIsOutOfQuadTree;

	protected bool applyKnockback;

	protected Vector3 knockbackPush;

	protected CharacterController _owner;

	protected GameUnit _ownerGameUnit;

	protected bool hasOwner;

	/// <summary>
	/// The setter keeps hasOwner and _ownerGameUnit in step with _owner; writing _owner directly
	/// leaves them unchanged.
	/// </summary>
	protected CharacterController owner
	{
		get
		{
			return _owner;
		}
		set
		{
			_owner = value;
			hasOwner = _owner != null;
			if (hasOwner)
			{
				_ownerGameUnit = value.connector.gameUnit;
			}
			else
			{
				_ownerGameUnit = null;
			}
		}
	}

	public int bulletElement
	{
		get
		{
			// Example: after bulletElement is set to 3 it returns 3; if never set, it returns
			// (int)bulletElementType.
			if (_bulletElement != -1)
			{
				return _bulletElement;
			}
			return (int)bulletElementType;
		}
		set
		{
			_bulletElement = value;
		}
	}

	public BulletBehaviour()
	{
	}

	protected virtual void _bulletCreation()
	{
	}

	public void defuseAndDestroyBullet()
	{
		// Listeners are removed first so killBullet does not invoke them, and passing false forces
		// the plain hit effect even on explosive bullets.
		onBulletDestroy = null;
		killBullet(false);
		// Clearing the owner fields directly means the destroy pass in Update skips
		// unregisterOwnedBullet for this bullet.
		_owner = null;
		hasOwner = false;
	}

	protected virtual void bulletCameBackIntoQuadTree()
	{
	}

	protected virtual void bulletWentOutOfQuadTree()
	{
	}

	protected virtual bool CheckVisibility()
	{
		// Only x and z are tested, against the camera's extended rectangle.
		Vector3 position = base.transform.position;
		return CameraController.checkIfObjectIsInsideExtendedCameraRect(position.x, position.z);
	}

	protected virtual void _FixedUpdate()
	{
	}

	/// <summary>
	/// Registers the bullet with its owner, chooses hitTags and lists the owner's colliders to
	/// ignore. With no owner and no tags, the bullet hits both "friend" and "foe".
	/// </summary>
	protected void initHittableTags(CharacterController bulletOwner, string[] constructorHitTags)
	{
		owner = bulletOwner;
		if (hasOwner)
		{
			owner.registerOwnedBullet(this);
		}
		if (constructorHitTags == null || constructorHitTags.Length == 0)
		{
			if (!hasOwner)
			{
				hitTags = new string[] { "friend", "foe" };
			}
			else
			{
				// With an owner and no explicit tags, the targets are the tags opposite to the
				// owner's unit.
				hitTags = DamageDealer.friendOrFoeTagTranslator(owner.connector.gameUnit, "OPPOSITE");
			}
		}
		else
		{
			hitTags = constructorHitTags;
		}
		if (hasOwner)
		{
			// Includes the owner's child colliders, so the bullet never triggers on its own
			// shooter.
			Collider[] componentsInChildren = owner.GetComponentsInChildren<Collider>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				Collider collider = componentsInChildren[i];
				collidersToAvoid.Add(collider);
			}
		}
	}

	private void init()
	{
		// The only place destroy is reset, so a reused pooled bullet starts alive again.
		destroy = false;
		GamePlayManager.registerRigidbody(myRigidbody);
		_Start();
	}

	protected virtual void _Start()
	{
	}

	private void onObjectActivated(PooledObjectControllerBehaviour myself)
	{
		// Zeroing velocities stops motion carried over from the previous use of this pooled
		// object.
		myRigidbody.angularVelocity = Vector3.zero;
		myRigidbody.velocity = Vector3.zero;
		destroyTimer = GameOptions.Self.maxBulletLifetime;
		init();
	}

	private void onObjectDeactivated(PooledObjectControllerBehaviour myself)
	{
		_Stop();
		// Because the list is cleared here, initHittableTags must run again on the next use for
		// the owner to be ignored.
		collidersToAvoid.Clear();
		GamePlayManager.unregisterRigidbody(myRigidbody);
	}

	protected virtual void _Stop()
	{
	}

	private void Start()
	{
		PooledObjectControllerBehaviour component = GetComponent<PooledObjectControllerBehaviour>();
		component.onActivation += new PooledObjectControllerBehaviour.ObjectActivated(onObjectActivated);
		component.onDeactivation += new PooledObjectControllerBehaviour.ObjectActivated(onObjectDeactivated);
	}

	protected virtual void _Update()
	{
	}

	private void Update()
	{
		if (!destroy)
		{
			// The timer is tested before it is decremented, so the bullet is flagged the frame
			// after the countdown reaches zero. This lifetime and visibility logic runs even while
			// paused; only _Update is skipped.
			if (!disableDestroyTimer && destroyTimer <= 0f)
			{
				destroy = true;
			}
			else
			{
				destroyTimer -= EvilTimer.gameplayTimer.deltaTime;
				bool flag = CheckVisibility();
				// Without keepAliveOutOfQuadTree, leaving the extended camera rect ends the
				// bullet. With it, the two hooks fire once per crossing, tracked by
				// bulletIsOutOfQuadTree.
				if (!keepAliveOutOfQuadTree)
				{
					if (!flag)
					{
						destroy = true;
					}
				}
				else if (!bulletIsOutOfQuadTree && !flag)
				{
					bulletWentOutOfQuadTree();
					bulletIsOutOfQuadTree = true;
				}
				else if (bulletIsOutOfQuadTree && flag)
				{
					bulletCameBackIntoQuadTree();
					bulletIsOutOfQuadTree = false;
				}
			}
		}
		if (destroy)
		{
			// The destroy pass runs in the same frame the flag is raised above, or in the first
			// Update after killBullet or OnTriggerEnter raised it.
			targetsHit.Clear();
			targetsCollisionManaged.Clear();
			if (!StringExt.IsNullOrEmpty(onDeathLootTable))
			{
				try
				{
					List<GameUnit> gameUnits = LootSystem.rollAndDropLoot(onDeathLootTable, base.transform.position, owner, BelsalorGameplay.Self.activeLevel.levelConfiguration.signatureTagset, BelsalorGameplay.Self.activeLevel.levelConfiguration.levelTier, -1, true);
					// Spawn listeners run once, and only if the roll produced units. An exception
					// from the roll or the listeners is caught and logged, so removal still
					// happens.
					if (this.onBulletSpawn != null && gameUnits.Count != 0)
					{
						this.onBulletSpawn(gameUnits);
						this.onBulletSpawn = null;
					}
				}
				catch
				{
					UnityEngine.Debug.LogError("Catched error");
				}
			}
			if (hasOwner)
			{
				// Assigning null through the property also resets hasOwner and the owner unit.
				owner.unregisterOwnedBullet(this);
				owner = null;
			}
			SceneManager.Self.NewRemoveGamePrefab(base.gameObject);
		}
		else if (!GamePlayManager.gamePaused)
		{
			_Update();
		}
	}

	private void FixedUpdate()
	{
		if (!GamePlayManager.gamePaused)
		{
			_FixedUpdate();
		}
	}

	public virtual void killBullet(bool canExplode = true)
	{
		// A second call does nothing, so effects, explosion and onBulletDestroy happen once per
		// life.
		if (destroy)
		{
			return;
		}
		if (!explosive || !canExplode)
		{
			spawnHitEffect();
		}
		else
		{
			// The zone effect takes priority, and the decal is spawned only when no zone prefab
			// exists. Whether either one spawned is passed to the explosion as its last argument.
			bool flag = false;
			flag = spawnZoneEffect();
			if (!flag)
			{
				flag = spawnDecalEffect();
			}
			GameObject gameObject = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", base.transform.position, Quaternion.identity).gameObject;
			ExplosionBehaviour component = gameObject.GetComponent<ExplosionBehaviour>();
			component.setupExplosionParameters(impactPower, stunPower, onHitPerks, explosionAreaOfEffect, explosionType, bulletElement, owner, _ownerGameUnit, hitTags, null, flag);
		}
		// The delegate is copied to a local before it is invoked, then the event is cleared so
		// listeners fire once.
		BulletBehaviour.OnBulletDestroy onBulletDestroy = this.onBulletDestroy;
		if (onBulletDestroy != null)
		{
			onBulletDestroy();
			this.onBulletDestroy = null;
		}
		// Removal itself happens in the next Update's destroy pass.
		destroy = true;
	}

	protected virtual void OnTriggerEnter(Collider other)
	{
		if (destroy)
		{
			return;
		}
		if (collidersToAvoid.Contains(other))
		{
			return;
		}
		// The wall check comes before the receiver lookup, so Kill bullets end on scenery that has
		// no receiver.
		if ((other.gameObject.layer == GameOptions.mapLayer || other.gameObject.layer == GameOptions.mapDecorationLayer || other.gameObject.layer == GameOptions.liquidLayer) && wallHitPolicy == BulletBehaviour.WallHitPolicy.Kill)
		{
			killBullet(true);
			return;
		}
		// The receiver is looked up on the root object, so hits on any child collider of a
		// character count.
		DamageReceiver component = SceneManager.GetRootGameObject(other.transform).GetComponent<DamageReceiver>();
		if (component == null || !component.hasCharConnected || targetsCollisionManaged.Contains(component))
		{
			return;
		}
		if (hasOwner && !bulletCanHitOwner && component == owner.damageReceiver)
		{
			return;
		}
		// Recorded before the tag test, so a receiver that matches no tag is also never examined
		// again.
		targetsCollisionManaged.Add(component);
		int num = 0;
		// Only the first matching tag matters; the loop breaks after handling it.
		while (num < hitTags.Length)
		{
			if (!component.gameUnit.isTagged(hitTags[num]))
			{
				num++;
			}
			else
			{
				// Decoration characters are removed outright instead of taking damage.
				if (component.characterController.characterType == CharacterController.CharacterType.Decoration)
				{
					component.characterController.suicideCharacter(false);
				}
				else if (!explosive)
				{
					DamageOutcome damageOutcome = DamageDealer.dealGenericDamage(component, impactPower, stunPower, onHitPerks, bulletElement, owner, _ownerGameUnit, DamageDealerTypes.Bullet, specialHitFlags, stopTimeInflicted);
					// Dodged and ExternalDeny outcomes neither count as hits nor spawn the hit
					// effect. Example: numberOfAllowedHits 2 flags the bullet on its second landed
					// hit.
					if (damageOutcome != DamageOutcome.Dodged && damageOutcome != DamageOutcome.ExternalDeny)
					{
						targetsHit.Add(component);
						spawnHitEffect();
						if (targetsHit.Count >= numberOfAllowedHits && numberOfAllowedHits != 0)
						{
							destroy = true;
						}
						if (applyKnockback && DamageReceiver.hasInflictedDamage(damageOutcome, null))
						{
							component.characterController.knockForce = knockbackPush;
						}
					}
				}
				else
				{
					// Explosive bullets deal no contact damage here; they explode, and the
					// explosion setup receives the damage values.
					killBullet(true);
				}
				break;
			}
		}
	}

	protected virtual void spawnMuzzleEffect()
	{
		if (muzzleEffect.Count == 0)
		{
			return;
		}
		// Random.Range with ints excludes the upper bound, so every entry can be picked and the
		// roll lies in 0 to 359 degrees.
		string item = muzzleEffect[UnityEngine.Random.Range(0, muzzleEffect.Count)];
		SceneManager.Self.NewAddGamePrefab(string.Concat("StaticObjects/Effects/", item), base.transform.position + effectLocation, Quaternion.Euler(0f, 180f, (float)UnityEngine.Random.Range(0, 360)));
	}

	protected virtual void spawnHitEffect()
	{
		// No sound or effects once the bullet is flagged for removal.
		if (destroy)
		{
			return;
		}
		if (!StringExt.IsNullOrEmpty(bulletHitSfx))
		{
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", bulletHitSfx, base.transform.position);
		}
		else
		{
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", "impattoGeneric", base.transform.position);
		}
		if (hitEffect.Count != 0)
		{
			string item = hitEffect[UnityEngine.Random.Range(0, hitEffect.Count)];
			// The float overload gives a roll within plus or minus limitHitEffectAngle; the
			// default of 180 allows any angle.
			SceneManager.Self.NewAddGamePrefab(string.Concat("StaticObjects/Effects/", item), base.transform.position + effectLocation, Quaternion.Euler(0f, 180f, UnityEngine.Random.Range(-limitHitEffectAngle, limitHitEffectAngle)));
		}
		else
		{
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/GenericHit", base.transform.position + effectLocation, Quaternion.Euler(0f, -180f, (float)UnityEngine.Random.Range(0, 360)));
		}
		// Unlike the explosive path in killBullet, a plain hit spawns both the decal and the zone
		// effect when both lists are non-empty.
		spawnDecalEffect();
		spawnZoneEffect();
	}

	protected virtual bool spawnDecalEffect()
	{
		if (decalEffect.Count == 0)
		{
			return false;
		}
		string item = decalEffect[UnityEngine.Random.Range(0, decalEffect.Count)];
		// Decals sit 1.5 units above the effect offset and lie flat with a random yaw. The
		// callback sizes them to decalFixedDimension, or to the bullet's x scale when that value
		// is 0 or less.
		SceneManager.Self.NewAddGamePrefab(string.Concat("StaticObjects/Effects/", item), base.transform.position + effectLocation + new Vector3(0f, 1.5f, 0f), Quaternion.Euler(90f, (float)UnityEngine.Random.Range(0, 360), 0f), (GameObject go) => {
			DecalAutoRemover component = go.GetComponent<DecalAutoRemover>();
			if (component != null)
			{
				if (this.decalFixedDimension <= 0f)
				{
					component.setRadius(base.transform.localScale.x);
				}
				else
				{
					component.setRadius(this.decalFixedDimension);
				}
			}
		});
		return true;
	}

	protected virtual bool spawnZoneEffect()
	{
		if (zoneEffect.Count == 0)
		{
			return false;
		}
		string item = zoneEffect[UnityEngine.Random.Range(0, zoneEffect.Count)];
		// Zone prefabs come from the combat prefab folder. A StandardZoneDecal receives this
		// bullet's hitTags so the zone targets the same tags. The return value only reports
		// whether a prefab was requested.
		SceneManager.Self.NewAddGamePrefab(string.Concat("StaticObjects/CombatPrefabs/", item), base.transform.position + effectLocation + new Vector3(0f, 1.5f, 0f), Quaternion.Euler(90f, (float)UnityEngine.Random.Range(0, 360), 0f), (GameObject go) => {
			StandardZoneDecal component = go.GetComponent<StandardZoneDecal>();
			if (component != null)
			{
				component.setupDecal(this.hitTags);
				return;
			}
			go.GetComponent<DecalAutoRemover>().setRadius(-1f);
		});
		return true;
	}

	/// <summary>
	/// These values are read by OnTriggerEnter and by the explosion setup in killBullet.
	/// </summary>
	public void setRpgvalues(int _impactPower, int _stunPower, string _onHitPerks, float _stopTimeInflicted = 0f)
	{
		impactPower = _impactPower;
		stunPower = _stunPower;
		onHitPerks = _onHitPerks;
		stopTimeInflicted = _stopTimeInflicted;
	}

	/// <summary>
	/// The push is copied to the target's knockForce only on hits that inflicted damage.
	/// </summary>
	public void setupBulletKnockback(bool enable, Vector3 push = default(Vector3))
	{
		applyKnockback = enable;
		knockbackPush = push;
	}

	public event BulletBehaviour.OnBulletSpawn onBulletSpawn;

	public event BulletBehaviour.OnBulletDestroy onBulletDestroy;

	public delegate void OnBulletDestroy();

	public delegate void OnBulletSpawn(List<GameUnit> spawnList);
}
