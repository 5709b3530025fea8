/*
 * Pools floating labels for damage numbers, icons, onomatopoeias, info and auxiliary texts,
 * projected from world positions into GUI space. Each create method takes an instance from
 * getFreeFlyingGui, which reuses a free one or instantiates the prefab, marks it used and records
 * its gameplay start time, then sets size, speed, lifetime, origin, text and font. Update then
 * moves the label along a falling path, scales it by a curve, fades it near the end and recycles
 * it once its lifetime runs out. The panel is enabled whenever a label is handed out and disabled
 * when the used set empties.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlyingNumbersGui : ProgressiveDepthGui
{
	/// <summary>
	/// Inactive instances ready for reuse; recycle pushes onto it and getFreeFlyingGui pops from
	/// it.
	/// </summary>
	private static Stack<FlyingNumbersGui> freeFlyingGuis = new Stack<FlyingNumbersGui>();

	/// <summary>
	/// Instances currently handed out; areAllGuisFree and the panel toggling both depend on its
	/// count.
	/// </summary>
	private static HashSet<FlyingNumbersGui> usedFlyingGuis = new HashSet<FlyingNumbersGui>();

	/// <summary>
	/// Shared counter passed by reference to ProgressiveDepthGui.setProgressiveDepth each time an
	/// instance is handed out.
	/// </summary>
	private static int currentDepth;

	/// <summary>
	/// How many instances cacheFlyingGuis prebuilds.
	/// </summary>
	private static int guisToCache = 20;

	private float startTime;

	private Vector3 origin;

	private UILabel label;

	/// <summary>
	/// When true, Update scales by the sizeFlash curve over the lifetime; otherwise the scale stays
	/// at autofitStartSize.
	/// </summary>
	private bool flashSize;

	private bool rotating;

	/// <summary>
	/// Subtracted from moveSpeed.y in every Update, scaled by the label's age.
	/// </summary>
	private float dropAccelerationY;

	private float lifetime;

	private float fadeTime;

	private Vector2 moveSpeed;

	private float autofitStartSize;

	/// <summary>
	/// When set, origin is an offset from this transform, read again each frame so the label
	/// follows it; null means origin is a world position.
	/// </summary>
	private Transform parent;

	private const string flyingNumberFlashCurve = "flyingNumber";

	private int i;

	/// <summary>
	/// Checks only the used set, so pooled but inactive instances do not count.
	/// </summary>
	protected override bool areAllGuisFree()
	{
		return usedFlyingGuis.Count == 0;
	}

	/// <summary>
	/// Update measures age from startTime, so it must be stamped here on every reuse.
	/// </summary>
	private static FlyingNumbersGui getFreeFlyingGui()
	{
		if (!GameGui.Self.flyingNumbersPanel.enabled)
		{
			GameGui.Self.flyingNumbersPanel.enabled = true;
		}
		FlyingNumbersGui flyingNumbersGui;
		if (freeFlyingGuis.Count == 0)
		{
			flyingNumbersGui = NGUITools.AddChild(GameOptions.Self.FlyingNumbersPanel, ResourceManager.loadGameObject("GuiPrefabs/FlyingNumberGui")).GetComponent<FlyingNumbersGui>();
		}
		else
		{
			flyingNumbersGui = freeFlyingGuis.Pop();
			flyingNumbersGui.gameObject.SetActive(true);
		}
		usedFlyingGuis.Add(flyingNumbersGui);
		flyingNumbersGui.startTime = EvilTimer.gameplayTimer.time;
		ProgressiveDepthGui.setProgressiveDepth(flyingNumbersGui, ref currentDepth);
		return flyingNumbersGui;
	}

	/// <summary>
	/// Each new instance is added to the used set first so that recycle can remove it, deactivate
	/// it and push it onto the free stack; if no other label is in use, the last recycle disables
	/// the panel.
	/// </summary>
	public static void cacheFlyingGuis()
	{
		for (int i = 0; i < guisToCache; i++)
		{
			FlyingNumbersGui flyingNumbersGui = NGUITools.AddChild(GameOptions.Self.FlyingNumbersPanel, ResourceManager.loadGameObject("GuiPrefabs/FlyingNumberGui")).GetComponent<FlyingNumbersGui>();
			usedFlyingGuis.Add(flyingNumbersGui);
			flyingNumbersGui.recycle();
		}
	}

	/// <summary>
	/// Restores alpha to 1 so the next use does not start from a faded value.
	/// </summary>
	private void recycle()
	{
		base.gameObject.SetActive(false);
		label.alpha = 1f;
		freeFlyingGuis.Push(this);
		usedFlyingGuis.Remove(this);
		if (usedFlyingGuis.Count == 0)
		{
			GameGui.Self.flyingNumbersPanel.enabled = false;
		}
	}

	/// <summary>
	/// Destroys every instance, free and used, at once and empties both collections, so later
	/// requests instantiate new prefabs.
	/// </summary>
	public static void clearAllFlyingGuis()
	{
		foreach (FlyingNumbersGui freeFlyingGui in freeFlyingGuis)
		{
			Object.DestroyImmediate(freeFlyingGui.gameObject);
		}
		freeFlyingGuis.Clear();
		foreach (FlyingNumbersGui usedFlyingGui in usedFlyingGuis)
		{
			Object.DestroyImmediate(usedFlyingGui.gameObject);
		}
		usedFlyingGuis.Clear();
		GameGui.Self.flyingNumbersPanel.enabled = false;
	}

	/// <summary>
	/// The icon name is wrapped in brackets as label text and drawn with the icon font.
	/// </summary>
	public static void createFlyingIcon(Vector3 position, string iconName, bool? forcedSide = null)
	{
		FlyingNumbersGui freeFlyingGui = getFreeFlyingGui();
		freeFlyingGui.flashSize = true;
		freeFlyingGui.rotating = false;
		freeFlyingGui.autofitStartSize = GameOptions.Self.damageSizeMult;
		freeFlyingGui.transform.localScale = Vector3.one * freeFlyingGui.autofitStartSize;
		freeFlyingGui.dropAccelerationY = GameOptions.Self.damageDropAccel;
		freeFlyingGui.lifetime = GameOptions.Self.damageLifetime;
		// Without forcedSide, horizontal speed comes from getPointInsideThorus1D with bounds of
		// 0.2 and 0.5 times damageAverageSpeed.x. true gives a positive speed of 0.2 to 0.7 times
		// damageAverageSpeed.y (for y = 10, between 2 and 7), and false gives the same range
		// negated.
		if (!forcedSide.HasValue)
		{
			freeFlyingGui.moveSpeed = new Vector2(UtilityMethods.getPointInsideThorus1D(GameOptions.Self.damageAverageSpeed.x * 0.2f, GameOptions.Self.damageAverageSpeed.x * 0.5f), GameOptions.Self.damageAverageSpeed.y * Random.Range(1.4f, 1.6f));
		}
		else if (forcedSide.Value)
		{
			freeFlyingGui.moveSpeed = new Vector2(GameOptions.Self.damageAverageSpeed.y * (Random.value * 0.5f + 0.2f), GameOptions.Self.damageAverageSpeed.y * Random.Range(1.4f, 1.6f));
		}
		else
		{
			freeFlyingGui.moveSpeed = new Vector2(GameOptions.Self.damageAverageSpeed.y * (Random.value * -0.5f - 0.2f), GameOptions.Self.damageAverageSpeed.y * Random.Range(1.4f, 1.6f));
		}
		// The horizontal start offset is derived from moveSpeed.x, so it depends on the speed
		// chosen above; damageDisplacement.y lifts the start point.
		freeFlyingGui.origin = position + new Vector3(UtilityMethods.lerpProportion(0f - GameOptions.Self.damageAverageSpeed.x, GameOptions.Self.damageAverageSpeed.x, 0f - GameOptions.Self.damageDisplacement.x, GameOptions.Self.damageDisplacement.x, freeFlyingGui.moveSpeed.x), GameOptions.Self.damageDisplacement.y, 0f);
		freeFlyingGui.parent = null;
		freeFlyingGui.label.text = "[" + iconName + "]";
		// The world point is projected to the game camera's viewport, z is dropped, and the result
		// is unprojected through the GUI root camera; Update repeats this projection every frame.
		Vector3 vector = CameraController.Self.camera.WorldToViewportPoint(freeFlyingGui.origin);
		vector.z = 0f;
		freeFlyingGui.transform.SetPositionAndRotation(GameOptions.Self.GuiRootCamera.ViewportToWorldPoint(vector), Quaternion.identity);
		freeFlyingGui.label.bitmapFont = GameOptions.Self.flyingNumberIconFont;
	}

	/// <summary>
	/// Shows the absolute amount in white, flashing toward a color picked by damage type and sign
	/// over the label's lifetime.
	/// </summary>
	public static void createDamage(Vector3 position, int amount, DamageReceiver.GameDamageTypes damageType, bool isCritical, bool? forcedSide = null)
	{
		FlyingNumbersGui freeFlyingGui = getFreeFlyingGui();
		freeFlyingGui.flashSize = true;
		freeFlyingGui.rotating = false;
		freeFlyingGui.autofitStartSize = GameOptions.Self.damageSizeMult;
		freeFlyingGui.transform.localScale = Vector3.one * freeFlyingGui.autofitStartSize;
		freeFlyingGui.dropAccelerationY = GameOptions.Self.damageDropAccel;
		freeFlyingGui.lifetime = GameOptions.Self.damageLifetime;
		// Same side rules as createFlyingIcon, but the unforced bounds are 0.5 and 1 times
		// damageAverageSpeed.x, and the lift is 1.2 to 1.4 times damageAverageSpeed.y.
		if (!forcedSide.HasValue)
		{
			freeFlyingGui.moveSpeed = new Vector2(UtilityMethods.getPointInsideThorus1D(GameOptions.Self.damageAverageSpeed.x * 0.5f, GameOptions.Self.damageAverageSpeed.x), GameOptions.Self.damageAverageSpeed.y * Random.Range(1.2f, 1.4f));
		}
		else if (forcedSide.Value)
		{
			freeFlyingGui.moveSpeed = new Vector2(GameOptions.Self.damageAverageSpeed.y * (Random.value * 0.5f + 0.2f), GameOptions.Self.damageAverageSpeed.y * Random.Range(1.2f, 1.4f));
		}
		else
		{
			freeFlyingGui.moveSpeed = new Vector2(GameOptions.Self.damageAverageSpeed.y * (Random.value * -0.5f - 0.2f), GameOptions.Self.damageAverageSpeed.y * Random.Range(1.2f, 1.4f));
		}
		freeFlyingGui.origin = position + new Vector3(UtilityMethods.lerpProportion(0f - GameOptions.Self.damageAverageSpeed.x, GameOptions.Self.damageAverageSpeed.x, 0f - GameOptions.Self.damageDisplacement.x, GameOptions.Self.damageDisplacement.x, freeFlyingGui.moveSpeed.x), GameOptions.Self.damageDisplacement.y, 0f);
		freeFlyingGui.parent = null;
		// The color is chosen from the signed amount before the text drops the sign: amount -12
		// shows "12" with the damage type's color, amount 12 with the healing color.
		Color damageTypeFlashingColor = getDamageTypeFlashingColor(damageType, amount);
		freeFlyingGui.label.text = Mathf.Abs(amount).ToString();
		Vector3 vector = CameraController.Self.camera.WorldToViewportPoint(freeFlyingGui.origin);
		vector.z = 0f;
		freeFlyingGui.transform.SetPositionAndRotation(GameOptions.Self.GuiRootCamera.ViewportToWorldPoint(vector), Quaternion.identity);
		Color white = Color.white;
		// Critical hits replace the scale set above; Update keeps scaling from this new
		// autofitStartSize.
		if (isCritical)
		{
			freeFlyingGui.autofitStartSize = GameOptions.Self.damageCriticalSizeMult;
			freeFlyingGui.transform.localScale = Vector3.one * freeFlyingGui.autofitStartSize;
		}
		freeFlyingGui.label.color = white;
		freeFlyingGui.label.bitmapFont = GameOptions.Self.flyingNumbersFontNew;
		freeFlyingGui.label.spacingX = GameOptions.Self.flyingNumbersFontSpacing;
		FlasherUtility.flashToColor(freeFlyingGui.gameObject, white, damageTypeFlashingColor, freeFlyingGui.lifetime, "flyingNumber", FlasherUtility.FlashingElement.UIWidget);
	}

	/// <summary>
	/// The start point shifts by onomDisplacement.x toward the side moveSpeed.x points to, and the
	/// initial tilt takes the same sign with a random size between the min and max degrees;
	/// Mathf.Sign treats a speed of 0 as positive.
	/// </summary>
	public static void createOnomatopoeia(Vector3 position, string text, Color color)
	{
		FlyingNumbersGui freeFlyingGui = getFreeFlyingGui();
		freeFlyingGui.flashSize = true;
		freeFlyingGui.rotating = true;
		freeFlyingGui.autofitStartSize = GameOptions.Self.onomSizeMult;
		freeFlyingGui.transform.localScale = Vector3.one * freeFlyingGui.autofitStartSize;
		freeFlyingGui.dropAccelerationY = GameOptions.Self.onomDropAccel;
		freeFlyingGui.lifetime = GameOptions.Self.onomLifetime;
		freeFlyingGui.moveSpeed = new Vector2(UtilityMethods.getPointInsideThorus1D(GameOptions.Self.onomAverageSpeed.x * 0.5f, GameOptions.Self.onomAverageSpeed.x), GameOptions.Self.onomAverageSpeed.y * Random.Range(1f, 1.2f));
		freeFlyingGui.origin = position + new Vector3(GameOptions.Self.onomDisplacement.x * Mathf.Sign(freeFlyingGui.moveSpeed.x), GameOptions.Self.onomDisplacement.y, 0f);
		freeFlyingGui.parent = null;
		freeFlyingGui.label.text = text;
		Vector3 vector = CameraController.Self.camera.WorldToViewportPoint(freeFlyingGui.origin);
		vector.z = 0f;
		freeFlyingGui.transform.SetPositionAndRotation(GameOptions.Self.GuiRootCamera.ViewportToWorldPoint(vector), Quaternion.Euler(0f, 0f, Mathf.Sign(freeFlyingGui.moveSpeed.x) * Random.Range(GameOptions.Self.onomMinRotationAbsDeg, GameOptions.Self.onomMaxRotationAbsDeg)));
		freeFlyingGui.label.color = color;
		freeFlyingGui.label.bitmapFont = GameOptions.Self.onomatopoeiasFontNew;
		freeFlyingGui.label.spacingX = GameOptions.Self.onomatopoeiasFontSpacing;
	}

	/// <summary>
	/// A null character shows nothing and takes no instance from the pool.
	/// </summary>
	public static void createInfo(CharacterController character, string text, Color color)
	{
		if (!(character == null))
		{
			FlyingNumbersGui freeFlyingGui = getFreeFlyingGui();
			freeFlyingGui.flashSize = false;
			freeFlyingGui.rotating = false;
			freeFlyingGui.autofitStartSize = GameOptions.Self.infoSizeMult;
			freeFlyingGui.transform.localScale = Vector3.one * freeFlyingGui.autofitStartSize;
			freeFlyingGui.dropAccelerationY = GameOptions.Self.infoDropAccel;
			freeFlyingGui.lifetime = GameOptions.Self.damageLifetime;
			Vector2 insideUnitCircle = Random.insideUnitCircle;
			// origin here is a local offset: the fixed offset plus a random point inside the unit
			// circle, scaled per axis by infoQueueRandomOffset.
			freeFlyingGui.origin = new Vector3(GameOptions.Self.infoQueueFixedOffset.x + insideUnitCircle.x * GameOptions.Self.infoQueueRandomOffset.x, GameOptions.Self.infoQueueFixedOffset.y + insideUnitCircle.y * GameOptions.Self.infoQueueRandomOffset.y, 0f);
			freeFlyingGui.parent = character.characterPrefab.flyingNumbers;
			freeFlyingGui.label.text = text;
			// Alpha starts at 0 and is rewritten by each Update from the remaining lifetime.
			color.a = 0f;
			freeFlyingGui.label.color = color;
			// A fixed queue speed replaces the random spread used for damage labels.
			freeFlyingGui.moveSpeed = GameOptions.Self.infoQueueSpeed;
			Vector3 vector = CameraController.Self.camera.WorldToViewportPoint(freeFlyingGui.origin + freeFlyingGui.parent.position);
			vector.z = 0f;
			freeFlyingGui.transform.SetPositionAndRotation(GameOptions.Self.GuiRootCamera.ViewportToWorldPoint(vector), Quaternion.identity);
			freeFlyingGui.label.bitmapFont = GameOptions.Self.infoTextsFontNew;
			freeFlyingGui.label.spacingX = GameOptions.Self.infoTextsFontSpacing;
		}
	}

	/// <summary>
	/// Works like createInfo but uses the aux settings and tilts the label by auxAngleZ; rotating
	/// is false, so Update keeps that tilt.
	/// </summary>
	public static void createAuxiliary(CharacterController character, string text, Color color)
	{
		if (!(character == null))
		{
			FlyingNumbersGui freeFlyingGui = getFreeFlyingGui();
			freeFlyingGui.flashSize = false;
			freeFlyingGui.rotating = false;
			freeFlyingGui.autofitStartSize = GameOptions.Self.auxSizeMult;
			freeFlyingGui.transform.localScale = Vector3.one * freeFlyingGui.autofitStartSize;
			freeFlyingGui.dropAccelerationY = GameOptions.Self.auxDropAccel;
			freeFlyingGui.lifetime = GameOptions.Self.auxLifetime;
			Vector2 insideUnitCircle = Random.insideUnitCircle;
			freeFlyingGui.origin = new Vector3(GameOptions.Self.auxQueueFixedOffset.x + insideUnitCircle.x * GameOptions.Self.auxQueueRandomOffset.x, GameOptions.Self.auxQueueFixedOffset.y + insideUnitCircle.y * GameOptions.Self.auxQueueRandomOffset.y, 0f);
			freeFlyingGui.parent = character.characterPrefab.flyingNumbers;
			freeFlyingGui.label.text = text;
			color.a = 0f;
			freeFlyingGui.label.color = color;
			freeFlyingGui.moveSpeed = GameOptions.Self.auxQueueSpeed;
			Vector3 vector = CameraController.Self.camera.WorldToViewportPoint(freeFlyingGui.origin + freeFlyingGui.parent.position);
			vector.z = 0f;
			freeFlyingGui.transform.SetPositionAndRotation(GameOptions.Self.GuiRootCamera.ViewportToWorldPoint(vector), Quaternion.Euler(0f, 0f, GameOptions.Self.auxAngleZ));
			freeFlyingGui.label.bitmapFont = GameOptions.Self.infoTextsFontNew;
			freeFlyingGui.label.spacingX = GameOptions.Self.infoTextsFontSpacing;
		}
	}

	/// <summary>
	/// Only enqueues text and color on the character's info queue; nothing is shown by this call.
	/// </summary>
	public static void scheduleInfo(CharacterController character, string text, Color textColor)
	{
		if (!(character == null))
		{
			character.flyingNumbersQueueManager.infoQueue.Enqueue(new FlyingNumbersQueueManager.FlyingText(text, textColor));
		}
	}

	/// <summary>
	/// Only enqueues on the character's auxiliary queue; a null character is ignored.
	/// </summary>
	public static void scheduleAuxiliary(CharacterController character, string text, Color textColor)
	{
		if (!(character == null))
		{
			character.flyingNumbersQueueManager.auxQueue.Enqueue(new FlyingNumbersQueueManager.FlyingText(text, textColor));
		}
	}

	/// <summary>
	/// The base Awake is hidden by new, so it must be called explicitly; the label starts
	/// invisible.
	/// </summary>
	protected new void Awake()
	{
		base.Awake();
		label = GetComponent<UILabel>();
		label.alpha = 0f;
	}

	private void Update()
	{
		// While paused the label neither moves, fades nor expires in this method.
		if (GamePlayManager.gamePaused)
		{
			return;
		}
		float num = EvilTimer.gameplayTimer.time - startTime;
		if (flashSize)
		{
			// t runs from 0 to 1 over the lifetime: at age 0.3 with a lifetime of 1.2 the curve is
			// read at 0.25, and its value scales autofitStartSize.
			float t = num / lifetime;
			base.transform.localScale = Vector3.one * (GameOptions.Self.sizeFlash.Evaluate(t) * autofitStartSize);
		}
		else
		{
			base.transform.localScale = Vector3.one * autofitStartSize;
		}
		float num2 = lifetime - num;
		// Alpha falls linearly over the last textFadeTime seconds: with textFadeTime 0.5 and 0.2 s
		// left, alpha is 0.4; before that it clamps to 1.
		float t2 = Mathf.InverseLerp(0f, GameOptions.Self.textFadeTime, num2);
		label.color = new Color(label.color.r, label.color.g, label.color.b, Mathf.Clamp01(t2));
		// Without a CameraController the label stays in place but still fades and expires.
		if (CameraController.singletonExists)
		{
			Vector3 vector = origin;
			if (parent != null)
			{
				vector += parent.position;
			}
			// The position is recomputed from the origin as age times moveSpeed, not integrated
			// from last frame's position.
			Vector3 vector2 = CameraController.Self.camera.WorldToViewportPoint(vector + num * new Vector3(moveSpeed.x, moveSpeed.y, 0f));
			// The decrement grows with age and is applied once per frame, so the fall steepens
			// with both elapsed time and frame count.
			moveSpeed.y -= dropAccelerationY * num;
			vector2.z = 0f;
			if (rotating)
			{
				// eulerAngles.z lies in [0, 360): below 180 the tilt is positive and grows,
				// otherwise it is negative and shrinks, so the label keeps turning in the
				// direction of its first tilt.
				float z = base.transform.rotation.eulerAngles.z;
				if (z < 180f)
				{
					base.transform.SetPositionAndRotation(GameOptions.Self.GuiRootCamera.ViewportToWorldPoint(vector2), Quaternion.Euler(0f, 0f, z + GameOptions.Self.onomRotationSpeed * EvilTimer.gameplayTimer.deltaTime));
				}
				else
				{
					base.transform.SetPositionAndRotation(GameOptions.Self.GuiRootCamera.ViewportToWorldPoint(vector2), Quaternion.Euler(0f, 0f, z - GameOptions.Self.onomRotationSpeed * EvilTimer.gameplayTimer.deltaTime));
				}
			}
			else
			{
				base.transform.position = GameOptions.Self.GuiRootCamera.ViewportToWorldPoint(vector2);
			}
		}
		// recycle deactivates the object, but the rest of this Update still runs.
		if (num2 <= 0f)
		{
			recycle();
		}
		// Alpha is set to 1 only on the third Update since Awake; the counter is never reset, so
		// later reuses skip this.
		if (i == 2)
		{
			label.alpha = 1f;
		}
		i++;
	}

	/// <summary>
	/// Amounts of zero or below get the damage type's color, with unlisted types falling back to
	/// physical; positive amounts get the healing color.
	/// </summary>
	private static Color getDamageTypeFlashingColor(DamageReceiver.GameDamageTypes damageType, int amount)
	{
		Color damageHealingColor = GameOptions.Self.damageHealingColor;
		if (amount <= 0)
		{
			switch (damageType)
			{
			case DamageReceiver.GameDamageTypes.Physical:
				return GameOptions.Self.damagePhysicalColor;
			case DamageReceiver.GameDamageTypes.Fire:
				return GameOptions.Self.damageFireColor;
			case DamageReceiver.GameDamageTypes.Poison:
				return GameOptions.Self.damagePoisonColor;
			case DamageReceiver.GameDamageTypes.Ice:
				return GameOptions.Self.damageIceColor;
			case DamageReceiver.GameDamageTypes.Energy:
				return GameOptions.Self.damageEnergyColor;
			case DamageReceiver.GameDamageTypes.True:
				return GameOptions.Self.damageTrueColor;
			default:
				return GameOptions.Self.damagePhysicalColor;
			}
		}
		return damageHealingColor;
	}

	/// <summary>
	/// Shows one of five numbered CLICK catalog texts at the origin plus offset and, when asked,
	/// plays the click sound at that transform.
	/// </summary>
	public static void trapClick(Transform origin, bool clickSound, Vector3 offset = default(Vector3))
	{
		randomTrapOnomatopoeia("CLICK", 5, origin.position + offset);
		if (clickSound)
		{
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", "mechanismClick", origin);
		}
	}

	/// <summary>
	/// Random.Range with ints excludes its upper bound, hence the +1: rangeMax 5 picks keys
	/// catalogRoot1 to catalogRoot5, and the text is shown in light grey.
	/// </summary>
	public static void randomTrapOnomatopoeia(string catalogRoot, int rangeMax, Vector3 position)
	{
		string text = CatalogManager.Self[catalogRoot + Random.Range(1, rangeMax + 1)];
		createOnomatopoeia(position, text, new Color(0.8f, 0.8f, 0.8f, 1f));
	}

	/// <summary>
	/// Uses catalogRoot itself as the catalog key, with no number appended.
	/// </summary>
	public static void singleTrapOnomatopoeia(string catalogRoot, Vector3 position)
	{
		string text = CatalogManager.Self[catalogRoot];
		createOnomatopoeia(position, text, new Color(0.8f, 0.8f, 0.8f, 1f));
	}
}
