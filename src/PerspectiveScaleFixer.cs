/*
 * Counteracts the stretch a tilted camera puts on flat sprites and adds a beat-timed bounce on
 * top. setupScale records the sprite's scale and derives stretch factors from the camera's fixed X
 * tilt. correctScale either builds one cached scale for objects that never rotate, or spreads the
 * stretch between x and y by the object's Z rotation. Update reapplies this when the sprite
 * changed or bouncing is on. LateUpdate fires bounces on enabled beat steps, turns horizontal
 * rotators, then clears the sprite's change flag.
 */
using System;
using UnityEngine;

public class PerspectiveScaleFixer : MonoBehaviour
{
	public delegate void EndBounceDel();

	public GameObject mySprite;

	public Transform mySpriteTransform;

	private Vector3 originalScale;

	private Quaternion originalRotation;

	public bool destroyAfterSetup;

	public bool isUnstunnableChar;

	public bool isGenericTiledDeco;

	public bool horizontalRotator;

	public bool neverRotates;

	public bool scaleOnZAxis;

	public RotationType rotationType;

	private int myId;

	public bool doesBounce;

	private float cameraDerivedRescalingX;

	private float cameraDerivedRescalingY;

	private float cameraDerivedRescalingZ;

	private ObjectController objectController;

	private Rigidbody myRigidbody;

	private Vector3 parentOriginalScale;

	private bool hasObjectController;

	private bool spriteIsSelf;

	private Vector3? newFixedScale;

	private Quaternion horizontalRotatorStillRotation;

	private static int globalId = 0;

	private Vector3 bouncingVector = Vector3.one;

	private Easing bounceEasing;

	private const string curveAnme = "BouncingSize";

	private bool bounceOnOne;

	private bool bounceOnTwo;

	private bool bounceOnThree;

	private bool bounceOnFour;

	/// <summary>
	/// Clearing the cache makes the next correction start from the new base scale.
	/// </summary>
	public void changeOriginalScale(Vector3 newScale)
	{
		mySpriteTransform.localScale = newScale;
		newFixedScale = null;
		setupScale();
	}

	private void Awake()
	{
		if (mySprite == null)
		{
			mySprite = base.gameObject;
			spriteIsSelf = true;
		}
		else
		{
			spriteIsSelf = mySprite == base.gameObject;
		}
		mySpriteTransform = mySprite.transform;
		if (!spriteIsSelf)
		{
			// When the sprite is a separate object, this object's scale is kept so that LateUpdate
			// can restore it on frames where the sprite did not change.
			parentOriginalScale = base.gameObject.transform.localScale;
		}
		objectController = GetComponent<ObjectController>();
		if (objectController != null)
		{
			hasObjectController = true;
		}
		myRigidbody = GetComponent<Rigidbody>();
		myId = globalId++;
		setupScale();
	}

	private void setupScale()
	{
		originalScale = mySprite.transform.localScale;
		cameraDerivedRescalingX = 1f;
		// Converts the tilt from degrees; at 60 degrees the Y factor is 1/cos = 2 and the Z factor
		// is 1/sin ≈ 1.155.
		cameraDerivedRescalingY = 1f / Mathf.Cos(GameOptions.Self.cameraFixedRotation.x * ((float)Math.PI / 180f));
		cameraDerivedRescalingZ = 1f / Mathf.Sin(GameOptions.Self.cameraFixedRotation.x * ((float)Math.PI / 180f));
		correctScale();
	}

	private void Start()
	{
		PooledObjectControllerBehaviour component = GetComponent<PooledObjectControllerBehaviour>();
		// Runs the activation setup once directly, then again on each pool activation; the
		// argument is unused, so a null controller is fine here.
		onObjectActivated(component);
		if (component != null)
		{
			component.onActivation += onObjectActivated;
		}
	}

	private void onObjectActivated(PooledObjectControllerBehaviour myself)
	{
		switch (rotationType)
		{
		case RotationType.original:
			originalRotation = base.transform.rotation;
			break;
		case RotationType.identity:
			originalRotation = Quaternion.identity;
			break;
		case RotationType.zReverse:
			originalRotation = GameOptions.quaternionFlipped;
			break;
		}
		horizontalRotatorStillRotation = originalRotation;
	}

	private void Update()
	{
		if ((doesBounce || mySpriteTransform.hasChanged) && (!hasObjectController || objectController.isVisible) && CameraController.singletonExists)
		{
			correctScale();
			if (neverRotates)
			{
				base.transform.rotation = originalRotation;
			}
		}
	}

	private void FixedUpdate()
	{
		if (horizontalRotator)
		{
			// Zeroing angular velocity on each physics step leaves LateUpdate as the only thing
			// that turns a horizontal rotator.
			myRigidbody.angularVelocity = Vector3.zero;
		}
	}

	private void LateUpdate()
	{
		if (!spriteIsSelf && !mySpriteTransform.hasChanged)
		{
			base.gameObject.transform.localScale = parentOriginalScale;
		}
		// Returning here leaves the sprite's change flag set, so its scale is corrected once the
		// object is visible again.
		if ((hasObjectController && !objectController.isVisible) || !CameraController.singletonExists)
		{
			return;
		}
		bool[] stepEnabled = TimerSystem.Self.getTimer(TimerSystem.StepTimer.TimerTypes.GeneralBounceAtMusicBpm).stepEnabled;
		// The else-if chain starts at most one bounce per frame, even when several enabled steps
		// fire together.
		if (bounceOnOne && stepEnabled[0])
		{
			bounce();
		}
		else if (bounceOnTwo && stepEnabled[1])
		{
			bounce();
		}
		else if (bounceOnThree && stepEnabled[2])
		{
			bounce();
		}
		else if (bounceOnFour && stepEnabled[3])
		{
			bounce();
		}
		if (horizontalRotator)
		{
			if (objectController.myPicker != null)
			{
				if (objectController.myPicker.characterType == CharacterController.CharacterType.Player)
				{
					PlayerController playerController = objectController.myPicker as PlayerController;
					if (playerController.lastAimedDir != Vector3.zero)
					{
						// The yaw points the forward axis along the aim: for direction (1, 0, 0),
						// atan2(0, 1) = 0, and adding 90 gives a yaw of 90, facing +X.
						base.transform.rotation = Quaternion.Euler(0f, 180f / (float)Math.PI * Mathf.Atan2(0f - playerController.lastAimedDir.z, playerController.lastAimedDir.x) + 90f, 0f);
					}
					else
					{
						base.transform.rotation = playerController.characterPrefab.pickedPoint.transform.rotation;
					}
				}
				else
				{
					base.transform.rotation = objectController.myPicker.characterPrefab.pickedPoint.transform.rotation;
				}
				horizontalRotatorStillRotation = base.transform.rotation;
			}
			else if (myRigidbody.velocity.sqrMagnitude > 0.1f)
			{
				// A loose object turns with its motion once its speed exceeds about 0.32 (squared,
				// 0.1), and keeps that heading when it moves slower.
				base.transform.rotation = Quaternion.Euler(0f, 180f / (float)Math.PI * Mathf.Atan2(0f - myRigidbody.velocity.z, myRigidbody.velocity.x) + 90f, 0f);
				horizontalRotatorStillRotation = base.transform.rotation;
			}
			else
			{
				base.transform.rotation = horizontalRotatorStillRotation;
			}
		}
		// Clearing the flag last means Update reacts only to changes made after this frame,
		// including those made by bounce easings.
		mySpriteTransform.hasChanged = false;
	}

	private void correctScale()
	{
		if (neverRotates)
		{
			if (newFixedScale.HasValue)
			{
				Vector3 value = newFixedScale.Value;
				// The cached scale keeps its magnitude but takes the sign of this object's current
				// x scale, and then both axes are multiplied by the bounce.
				value.x *= bouncingVector.x * Mathf.Sign(newFixedScale.Value.x) * Mathf.Sign(base.transform.localScale.x);
				value.y *= bouncingVector.y;
				value.z = mySpriteTransform.localScale.z;
				mySpriteTransform.localScale = value;
				return;
			}
			Vector3 result = originalScale;
			result.y *= cameraDerivedRescalingY;
			if (scaleOnZAxis)
			{
				result.z *= cameraDerivedRescalingZ;
			}
			else
			{
				result.z = mySpriteTransform.localScale.z;
			}
			// x keeps the sprite's current value and only y (and z when scaleOnZAxis is set) get
			// the camera factors; the result is cached, so later calls skip this step.
			result.x = mySpriteTransform.localScale.x;
			newFixedScale = result;
			mySpriteTransform.localScale = newFixedScale.Value;
			return;
		}
		Vector2 planarDeformation = getPlanarDeformation();
		// Each factor becomes its excess over 1, summed with the bounce's excess; for example, a Y
		// factor of 2 with no bounce gives num 1 and num2 0.
		float num = cameraDerivedRescalingY + bouncingVector.y - 2f;
		float num2 = cameraDerivedRescalingX + bouncingVector.x - 2f;
		// Spreads the stretch by Z rotation: at 0 degrees the y scale becomes 2 and x stays 1, and
		// at 90 degrees the two swap. The sign of the current x scale is kept.
		float num3 = 1f + (num * planarDeformation.y + num2 * planarDeformation.x);
		float num4 = 1f + (num * planarDeformation.x + num2 * planarDeformation.y);
		Vector3 localScale = new Vector3(Mathf.Sign(mySpriteTransform.localScale.x) * num4 * originalScale.x, num3 * originalScale.y, originalScale.z);
		mySpriteTransform.localScale = localScale;
	}

	private Vector2 getPlanarDeformation()
	{
		float num = base.transform.rotation.eulerAngles.z * ((float)Math.PI / 180f);
		return new Vector2(Mathf.Abs(Mathf.Sin(num)), Mathf.Abs(Mathf.Cos(num)));
	}

	private void bounce()
	{
		bounceEasing = Easing.easeVector3(Vector3.one, new Vector3(GameOptions.Self.objectsBouncingScale.x, GameOptions.Self.objectsBouncingScale.y, 0f), GameOptions.Self.objectsBouncingTime, EasingType.CustomAnimationCurve, RenderTimerType.UnityUpdate).setAnimationCurveName("BouncingSize").setOnEasingProgressVector3(delegate(Easing es, Vector3 val)
		{
			mySpriteTransform.hasChanged = true;
			bouncingVector = val;
		});
	}

	public void bounceOnce(EndBounceDel deleg, float bounceTime)
	{
		// Cancels any running bounce first, so only one easing writes bouncingVector; the delegate
		// runs when the new easing completes.
		if (bounceEasing != null)
		{
			EasingManager.removeEasingImmediate(bounceEasing);
		}
		bounceEasing = Easing.easeVector3(Vector3.one, new Vector3(GameOptions.Self.objectsBouncingScale.x, GameOptions.Self.objectsBouncingScale.y, 0f), bounceTime, EasingType.CustomAnimationCurve, RenderTimerType.UnityUpdate).setAnimationCurveName("BouncingSize").setOnEasingProgressVector3(delegate(Easing es, Vector3 val)
		{
			mySpriteTransform.hasChanged = true;
			bouncingVector = val;
		})
			.setOnEasingComplete(delegate
			{
				if (deleg != null)
				{
					deleg();
				}
			});
	}

	public void startBouncing()
	{
		if (doesBounce)
		{
			startBouncing(true, true, true, true);
		}
	}

	public void startBouncing(bool one, bool two, bool three, bool four)
	{
		bounceOnOne = one;
		bounceOnTwo = two;
		bounceOnThree = three;
		bounceOnFour = four;
	}

	public void startBouncing(bool phase)
	{
		// true enables steps one and three, and false enables steps two and four.
		startBouncing(phase, !phase, phase, !phase);
	}

	public void stopBouncing()
	{
		bounceOnOne = false;
		bounceOnTwo = false;
		bounceOnThree = false;
		bounceOnFour = false;
	}

	private void OnDestroy()
	{
		stopBouncing();
		if (bounceEasing != null)
		{
			EasingManager.removeEasingImmediate(bounceEasing);
		}
		if (objectController != null)
		{
			objectController.hasScaleFixer = false;
		}
	}
}
