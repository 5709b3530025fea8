/*
 * Drives a pressure plate that counts the qualifying objects standing on it. While enough of them
 * are present, it sinks the plate, fills the inherited stateI progress value and pulses the
 * plate's emission. Each Update rescans the trigger box through checkTriggeringObjects, which
 * reconciles the objects list and calls enter for newcomers, and pressureIsSatisfied then decides
 * whether the plate is pressed or released. Transitions are sent through MessageDispatcher as
 * PRESSED, UNPRESSED and ACTIVATED, gated by stateI thresholds and a minimum delay between
 * toggles. Once doorIsOpen or lockPlate marks the door opened, the plate stops scanning.
 */
using UnityEngine;
using System.Collections.Generic;

[LogicEngineClass]
public class DoorPressurePlate : DoorMechanism
{
    /// <summary>
    /// Scratch list shared by every plate. It is cleared at the start of each scan, so its contents
    /// mean something only inside a single checkTriggeringObjects call.
    /// </summary>
    private static List<ObjectController> acquiredObjs = new List<ObjectController>();

    public PressureWeightType pressureWeightType;
    public Transform plateTransform;
    public Renderer renderer;
    /// <summary>
    /// Material instance taken from renderer.material in Start, so emission changes affect this
    /// renderer and not the shared asset.
    /// </summary>
    private Material material;

    private bool doorIsOpened;
    private GameUnitConnector connector;
    /// <summary>
    /// Objects currently counted as standing on the plate, kept in step with the physics scan each
    /// frame.
    /// </summary>
    private List<ObjectController> objects = new List<ObjectController>();
    /// <summary>
    /// Seconds for stateI to cross the full 0..1 range. With 10, stateI moves by 0.1 per second of
    /// pressure or release.
    /// </summary>
    public float time = 10f;
    private BoxCollider myTriggerCollider;

    /// <summary>
    /// Time the first object arrived on an empty plate. It is the phase origin of the emission
    /// pulse.
    /// </summary>
    private float startTime;
    /// <summary>
    /// stateI from the previous frame, compared so that ACTIVATED fires only on the frame stateI
    /// first reaches 1.
    /// </summary>
    private float lastI;
    private bool isActive;
    /// <summary>
    /// Count of plates in the pressed state across all instances. It goes up on PRESSED and down on
    /// UNPRESSED, or when the door opens while the plate is pressed.
    /// </summary>
    private static int activePressurePlates;

    /// <summary>
    /// Minimum seconds between two PRESSED/UNPRESSED toggles, measured from lastActivationTime.
    /// </summary>
    private const float baseTriggerTime = 0.3f;
    private float lastActivationTime;

    protected override void Start ()
    {
        // Connector, material instance and trigger box are cached before base.Start runs; Update
        // depends on all three.
        connector = GetComponent<GameUnitConnector>();
        material = renderer.material;
        myTriggerCollider = GetComponent<BoxCollider>();
        base.Start();
    }

    private void checkTriggeringObjects()
    {
        Quaternion quat = transform.rotation;
        // Rebuilds the trigger box in world space: the collider centre is rotated by the plate
        // rotation and offset by its position, and half of size gives the extents. Only character
        // and pickable layers are tested, triggers included, and hits land in the shared
        // GameOptions.detectedColliders buffer.
        int detectedLength = Physics.OverlapBoxNonAlloc(transform.position + quat * myTriggerCollider.center, myTriggerCollider.size * 0.5f, GameOptions.detectedColliders, quat, 1 << GameOptions.characterLayer | 1 << GameOptions.pickableLayer, QueryTriggerInteraction.Collide);

        acquiredObjs.Clear();

        for (int i = 0; i < detectedLength; i++)
        {
            // Several colliders of one object can overlap, so each root is added only once here.
            Transform root = SceneManager.GetRootGameObject(GameOptions.detectedColliders[i].transform);
            if (root != null)
            {
                ObjectController objCont = root.GetComponent<ObjectController>();
                if (objCont != null)
                {
                    if (checkObjectCompatibility(objCont) && !acquiredObjs.Contains(objCont))
                    {
                        acquiredObjs.Add(objCont);
                    }
                }
            }
        }
        // Reconciles the tracked list with the scan. Tracked objects still overlapping are removed
        // from acquiredObjs so they are not entered twice, and tracked objects no longer
        // overlapping are dropped. i steps back after RemoveAt so the element shifted into slot i
        // is not skipped.
        for (int i = 0; i < objects.Count; i++)
        {
            ObjectController objCont = objects[i];
            if (acquiredObjs.Contains(objCont))
            {
                acquiredObjs.Remove(objCont);
            }
            else
            {
                objects.RemoveAt(i);
                i--;
            }
        }
        // What remains in acquiredObjs arrived this frame and is registered through enter.
        for (int count = acquiredObjs.Count, i = 0; i < count; i++)
        {
            enter(acquiredObjs[i]);
        }
    }

    /// <summary>
    /// Any accepts every object, OnePlayer and AllPlayers both accept player characters, and each
    /// key type accepts units tagged with the matching colour. Everything else returns false.
    /// </summary>
    private bool checkObjectCompatibility(ObjectController obj)
    {
        switch (pressureWeightType)
        {
            case PressureWeightType.Any:
                return true;
            case PressureWeightType.OnePlayer:
                if (obj.hasCharacterController)
                {
                    if (obj.characterController.characterType == CharacterController.CharacterType.Player)
                    {
                        return true;
                    }
                }
                break;
            case PressureWeightType.AllPlayers:
                if (obj.hasCharacterController)
                {
                    if (obj.characterController.characterType == CharacterController.CharacterType.Player)
                    {
                        return true;
                    }
                }
                break;
            case PressureWeightType.RedKey:
                if (obj.myGameUnitConnector.gameUnit.isTagged("redKey"))
                    return true;
                break;
            case PressureWeightType.YellowKey:
                if (obj.myGameUnitConnector.gameUnit.isTagged("yellowKey"))
                    return true;
                break;
            case PressureWeightType.GreenKey:
                if (obj.myGameUnitConnector.gameUnit.isTagged("greenKey"))
                    return true;
                break;
            case PressureWeightType.BlueKey:
                if (obj.myGameUnitConnector.gameUnit.isTagged("blueKey"))
                    return true;
                break;
        }
        return false;
    }

    public void enter(ObjectController obj)
    {
        // enter does not check for duplicates. The pulse phase resets only when the plate was
        // empty and the door is not yet opened.
        if (objects.Count == 0 && !doorIsOpened)
        {
            startTime = EvilTimer.gameplayTimer.time;
        }
        objects.Add(obj);
    }

    private void Update ()
    {
        // Nothing is scanned or animated while loading is delayed or while the plate is outside
        // the camera's targeting box. stateI and the plate position hold still until then.
        if (GamePlayManager.loadingDelayed)
        {
            return;
        }
        if (!CameraController.Self.isObjectInsideTargetingCameraBox(plateTransform.position.x, plateTransform.position.z))
        {
            return;
        }
        // After the door opens, a plate that is still pressed is switched off once: the global
        // count drops, stateI is pinned to 1, emission is fixed at 2 and the minimap marker opens.
        // Every later frame returns here.
        if (doorIsOpened)
        {
            if (isActive)
            {
                isActive = false;
                activePressurePlates--;
                stateI = 1f;
                material.SetFloat("_EmissionMUL", 2f);
                if (minimapMechanism != null)
                {
                    minimapMechanism.open();
                }
            }
            return;
        }

        checkTriggeringObjects();
        bool pressurized = pressureIsSatisfied();

        if (pressurized)
        {
            // Press fires only when the plate is not already pressed, at least 0.3 s after the
            // previous toggle, and with stateI above 0.25. Starting from stateI 0 with time 10,
            // stateI passes 0.25 after 2.5 s of steady pressure, and PRESSED is sent then.
            if (!isActive && EvilTimer.gameplayTimer.time > lastActivationTime + baseTriggerTime && stateI > 0.25f)
            {
                lastActivationTime = EvilTimer.gameplayTimer.time;
                FlyingNumbersGui.trapClick(transform, true, Vector3.zero);
                MessageDispatcher.Self.sendMessage(-1, connector.gameUnit.getID(), "PRESSED", string.Empty);
                isActive = true;
                activePressurePlates++;

            }
            // The plate sinks toward local y -0.1 at 1 unit per second, while stateI rises by
            // deltaTime/time, clamped to 1.
            plateTransform.localPosition = Vector3.MoveTowards(plateTransform.localPosition, new Vector3(0f, -0.1f, 0f), EvilTimer.gameplayTimer.deltaTime * 1f);
            stateI = Mathf.Clamp01(stateI + EvilTimer.gameplayTimer.deltaTime * (1f / time));
        }
        else
        {
            // Release mirrors the press rule: the plate must be pressed, 0.3 s must have passed
            // since the last toggle, and stateI must be below 0.75. From a full stateI of 1 with
            // time 10, UNPRESSED is sent about 2.5 s after the objects leave.
            if (isActive && EvilTimer.gameplayTimer.time > lastActivationTime + baseTriggerTime && stateI < 0.75f)
            {
                lastActivationTime = EvilTimer.gameplayTimer.time;
                FlyingNumbersGui.trapClick(transform, true, Vector3.zero);
                MessageDispatcher.Self.sendMessage(-1, connector.gameUnit.getID(), "UNPRESSED", string.Empty);
                isActive = false;
                activePressurePlates--;
            }
            // The plate rises back to 0 three times slower than it sinks, at one third of a unit
            // per second.
            plateTransform.localPosition = Vector3.MoveTowards(plateTransform.localPosition, new Vector3(0f, 0f, 0f), EvilTimer.gameplayTimer.deltaTime * 0.33333334f);
            stateI = Mathf.Clamp01(stateI - EvilTimer.gameplayTimer.deltaTime * (1f / time));
        }
        if (stateI > 0)
        {
            if (pressurized)
            {
                // Emission pulses as sin² of three times the seconds since startTime, scaled by 4.
                // Values run from 0 to 4 with a period of π/3, about 1.05 s.
                material.SetFloat("_EmissionMUL", Mathf.Pow(Mathf.Sin((EvilTimer.gameplayTimer.time - startTime) * 3f), 2f) * 4f);
                if (minimapMechanism != null)
                {
                    minimapMechanism.blinking = true;
                }
            }
            else
            {
                material.SetFloat("_EmissionMUL", 0);
                if (minimapMechanism != null)
                {
                    minimapMechanism.blinking = false;
                }
            }
        }
        else
        {
            material.SetFloat("_EmissionMUL", 0);
            if (minimapMechanism != null)
            {
                minimapMechanism.blinking = false;
            }
        }

        // ACTIVATED is sent once per arrival at full charge. On the frame stateI becomes 1 it
        // differs from lastI; on later frames held at 1 it no longer does.
        if (stateI != lastI && stateI >= 1f)
        {
            MessageDispatcher.Self.sendMessage(-1, connector.gameUnit.getID(), "ACTIVATED", string.Empty);
        }
        lastI = stateI;
    }

    public override void doorIsOpen()
    {
        // -1 lies outside the 0..1 range stateI is clamped to. The opened flag sends Update down
        // its early-return branch from the next frame on.
        lastI = -1f;
        doorIsOpened = true;
    }

    private bool pressureIsSatisfied()
    {
        // For AllPlayers, when a gameplay instance exists, the plate needs as many tracked objects
        // as there are alive players; every other type needs just one. With three players alive,
        // two objects on the plate do not press it.
        if (pressureWeightType == PressureWeightType.AllPlayers && BelsalorGameplay.Self != null)
        {
            // At least one object is always required, even when no player is alive. Each root is
            // held in the list at most once.
            return objects.Count >= Mathf.Max(1, BelsalorGameplay.Self.getAlivePlayersNumber());
        }
        else
        {
            return objects.Count > 0;
        }
    }

    /// <summary>
    /// Logic-engine entry that locks the plate in its opened state and immediately reports the
    /// propagate outcome.
    /// </summary>
    [LogicEngineMethod(typeof(void), "propagate")]
    public void lockPlate(LEBCallMethod.MessageCallback callback)
    {
        doorIsOpen();
        callback("propagate", null);
    }

    private void OnDestroy()
    {
    }

    public enum PressureWeightType
    {
        Any,
        OnePlayer,
        AllPlayers,
        RedKey,
        YellowKey,
        GreenKey,
        BlueKey,
    }
}
