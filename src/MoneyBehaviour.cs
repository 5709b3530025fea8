/*
 * A pooled currency pickup. Each activation resets its lifetime and hides the sprite. Update
 * counts the lifetime down, flashes the sprite near the end and freezes physics while the pickup
 * is outside the extended camera rect. collectCoin credits the player. The next Update removes the
 * unit once it is collected or expired, spawning the grab effect itself only on expiry.
 */
using System;
using UnityEngine;

public class MoneyBehaviour : MonoBehaviour
{
	private const string moneyFlashCurve = "moneyFlash";

	private bool collected;

	public CurrencyType currencyType;

	public int currencyValue;

	private float gracePeriod;

	private int colorProprtyId;

	private Animator _anim;

	/// <summary>
	/// -10000 marks that the value has not been computed yet.
	/// </summary>
	private float _verticalSpawnHook = -10000f;

	private float lifetime;

	private Rigidbody rigidbody;

	private GameObject mySprite;

	private Material myMaterial;

	public AnimationCurve flashingAnim;

	/// <summary>
	/// Height of the collider's bottom relative to the object's origin, so a capsule with centre y
	/// 0.5 and height 1 gives 0; with neither collider it returns 0 without caching.
	/// </summary>
	public float verticalSpawnHook
	{
		get
		{
			if (this._verticalSpawnHook != -10000f)
			{
				return this._verticalSpawnHook;
			}
			CapsuleCollider component = base.GetComponent<CapsuleCollider>();
			if (component != null)
			{
				this._verticalSpawnHook = component.center.y - component.height * 0.5f;
				return this._verticalSpawnHook;
			}
			SphereCollider component2 = base.GetComponent<SphereCollider>();
			if (component2 != null)
			{
				this._verticalSpawnHook = component2.center.y - component2.radius;
				return this._verticalSpawnHook;
			}
			return 0f;
		}
	}

	private Animator anim
	{
		get
		{
			if (!this._anim)
			{
				this._anim = base.GetComponent<Animator>();
			}
			return this._anim;
		}
	}

	private void Awake()
	{
		this.rigidbody = base.GetComponent<Rigidbody>();
		// Requires a child named "Sprite" with a Renderer; Renderer.material yields a per-object
		// material, so colour changes affect only this pickup.
		this.mySprite = base.transform.Find("Sprite").gameObject;
		this.myMaterial = this.mySprite.GetComponent<Renderer>().material;
	}

	private void Start()
	{
		PooledObjectControllerBehaviour pooledObjectControllerBehaviour = base.GetComponent<PooledObjectControllerBehaviour>();
		pooledObjectControllerBehaviour.onActivation += this.onObjectActivated;
		this.colorProprtyId = GameOptions.shaderPropertyId_Color;
	}

	private void onObjectActivated(PooledObjectControllerBehaviour myself)
	{
		this.lifetime = GameOptions.Self.moneyDisappearTime;
		this.collected = false;
		this.gracePeriod = 0.3f;
		// Alpha 0 makes the sprite fully transparent at the start of each activation.
		this.myMaterial.SetColor(this.colorProprtyId, new Color(1f, 1f, 1f, 0f));
	}

	/// <summary>
	/// Setting collected makes the next Update remove the pickup; any other currency type is
	/// credited nothing.
	/// </summary>
	public void collectCoin(PlayerController pc)
	{
		this.collected = true;
		this.rigidbody.velocity = Vector3.zero;
		SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/currencyGrab", base.transform.position + new Vector3(0f, 0.1f, 0.1f), Quaternion.Euler(0f, -180f, (float)UnityEngine.Random.Range(0, 360)), null);
		switch (this.currencyType)
		{
		case CurrencyType.Money:
			PlayerController.globalSalami += this.currencyValue;
			pc.pickedSalami();
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", "salamePickup", base.transform.position, EvilAudioManager.LoopType.NoLoop);
			break;
		case CurrencyType.ShopPoints:
			GamePlayManager.Self.levelEarnedBiscuits += this.currencyValue;
			PlayerController.globalDogCoins += this.currencyValue;
			pc.pickedDogCoins();
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", "biscuitPickup", base.transform.position, EvilAudioManager.LoopType.NoLoop);
			break;
		}
	}

	private void Update()
	{
		if (!this.collected && this.lifetime > 0f)
		{
			// Once the remaining lifetime falls to moneyDisappearFlashTime or less, the flash is
			// requested every frame.
			if (this.lifetime <= GameOptions.Self.moneyDisappearFlashTime)
			{
				FlasherUtility.flashToColor(this.mySprite, new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 0.3f), GameOptions.Self.moneyDisappearFlashPeriod, "moneyFlash", FlasherUtility.FlashingElement.Renderer, false, string.Empty);
			}
			if (this.gracePeriod > 0f)
			{
				this.gracePeriod -= EvilTimer.gameplayTimer.deltaTime;
			}
			this.lifetime -= EvilTimer.gameplayTimer.deltaTime;
			Vector3 position = base.transform.position;
			// Physics runs only inside the extended camera rect; off-screen the body is kinematic
			// and stays still.
			bool flag = CameraController.checkIfObjectIsInsideExtendedCameraRect(position.x, position.z);
			if (flag && this.rigidbody.isKinematic)
			{
				this.rigidbody.isKinematic = false;
			}
			if (!flag && !this.rigidbody.isKinematic)
			{
				this.rigidbody.isKinematic = true;
			}
		}
		else
		{
			// A collected pickup still has lifetime left, so only an expired one spawns the effect
			// here; collectCoin already spawned it on pickup.
			if (this.lifetime <= 0f)
			{
				SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/currencyGrab", base.transform.position + new Vector3(0f, 0.1f, 0.1f), Quaternion.Euler(0f, -180f, (float)UnityEngine.Random.Range(0, 360)), null);
			}
			SceneManager.Self.removeGameUnit(base.GetComponent<GameUnitConnector>().gameUnit, false);
		}
	}
}
