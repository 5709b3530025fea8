/*
 * Drives a throw-aim gizmo: dots spaced along the throw line and a rotating crosshair whose
 * projector parts sit on a circle around its centre. The circle's radius widens while
 * setNotPrecise is called each frame and shrinks otherwise, within limits picked by the owner's
 * precision level. The crosshair texture switches between loose, focused and generic states based
 * on that radius and on how far the ground under the crosshair is from the player's height. Both
 * sets of projectors share per-gizmo material copies tinted in the owner's player colour.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ThrowGizmoBehaviour : GenericGizmo {
    enum CrosshairState { Generic, Focused, Loose }
    CrosshairState crosshairState = CrosshairState.Generic;

    const string crosshairFlashCurve = "CrosshairFlash";

    public float heightBias;
    public GameObject crosshair;
    public List<GameObject> dots;              // seem obsolete, but still used in setSize which is used in the character nodes;
    public List<GameObject> crosshairParts;

    // sprites
    // no need to animate them since they're out of view in death cycle
    public Texture genericCrosshair;
    public Texture looseCrosshair;
    public Texture preciseCrosshair;

    public LayerMask mapLayerMask;

    /// <summary>
    /// One copy per list, shared by all of that list's projectors, so one colour or texture change
    /// reaches every part.
    /// </summary>
    Material newDotMaterial = null;     // this surely counts as a code smell
    Material newCrossMaterial = null;

    List<Projector> dotsProjs = new List<Projector>();
    List<Projector> crosshairProjs = new List<Projector>();

    float maxCrossSize {
        // The owner's crosshairPrecisionMultiplier indexes both size arrays, so the arrays need an
        // entry for every value it takes.
        get { return baseMaxCrossSizes[ownedByPlayer.crosshairPrecisionMultiplier]; }
    }

    float minCrossSize {
        get { return baseMinCrossSizes[ownedByPlayer.crosshairPrecisionMultiplier]; }
    }

    public float goodHeightThreshold;
    [HideInInspector]
    public float playerHeight;  // calculated in the character node (cause nothing else has access)

    public float zoomOutSpeed;
    public float zoomInSpeed;

    public float[] baseMaxCrossSizes;
    public float[] baseMinCrossSizes;

    private Color myBaseColor;

    /// <summary>
    /// Both flags are cleared at the end of each Update, so they must be raised again every frame
    /// to keep taking effect.
    /// </summary>
    bool isNotPrecise = false;
    bool isNotOnFlat = false;

    public float rotationSpeed;

    float radius;

    public float flashTime;

    /// <summary>
    /// Lengthens aim distances by a factor of 1 + |cos(yaw)| × (1 / cos(camera pitch) − 1). With a
    /// camera pitch of 60 degrees, the factor is 2 when aiming along z and 1 when aiming along x.
    /// </summary>
    public static float getAnisotropicLength(float baseLength, Vector3 aimDirection) {
        if(GameOptions.Self.anisotropicAim) {
            Quaternion testQuat = Quaternion.LookRotation(aimDirection);
            baseLength *= 1f + Mathf.Abs(Mathf.Cos(testQuat.eulerAngles.y * Mathf.Deg2Rad)) * ((1 / Mathf.Cos(GameOptions.Self.cameraFixedRotation.x * Mathf.Deg2Rad)) - 1);
        }
        return baseLength;
    }

    /// <summary>
    /// Applies the same scaling as the static overload, but uses this object's yaw instead of an
    /// aim vector.
    /// </summary>
    public float getAnisotropicLength(float baseLength) {
        if(GameOptions.Self.anisotropicAim) {
            baseLength *= 1f + Mathf.Abs(Mathf.Cos(transform.rotation.eulerAngles.y * Mathf.Deg2Rad)) * ((1 / Mathf.Cos(GameOptions.Self.cameraFixedRotation.x * Mathf.Deg2Rad)) - 1);
        }
        return baseLength;
    }

    public void setSize(Vector3 ownerScale, float length) {
        length = getAnisotropicLength(length);

        // Dots spread evenly over 90% of the length. Four dots at length 10 sit at 2.25, 4.5, 6.75
        // and 9, with the crosshair at 10.
        float subDivision = length * 0.9f / dots.Count, basePos = subDivision;
        foreach(GameObject g in dots) {
            g.transform.localPosition = new Vector3(0, 0, basePos);
            basePos += subDivision;
        }

        crosshair.transform.localPosition = new Vector3(0, 0, length);
    }

    void Start() {
        foreach(GameObject go in dots) {
            Projector p = go.GetComponent<Projector>();

            // Copied from the first projector's material, so dots and crosshairParts each need at
            // least one projector for the colour calls below.
            if(newDotMaterial == null) {
                newDotMaterial = new Material(p.material);
            }
            p.material = newDotMaterial;

            dotsProjs.Add(p);
        }

        foreach(GameObject go in crosshairParts) {
            Projector p = go.GetComponent<Projector>();

            if(newCrossMaterial == null) {
                newCrossMaterial = new Material(p.material);
            }
            p.material = newCrossMaterial;

            crosshairProjs.Add(p);
        }

        Color baseColor = GameOptions.Self.playerColors[this.ownedByPlayer.playerNumber];
        myBaseColor = baseColor;

        newDotMaterial.SetColor(GameOptions.shaderPropertyId_Color, baseColor);
        newCrossMaterial.SetColor(GameOptions.shaderPropertyId_Color, baseColor);
    }

    public void setNotPrecise() {
        isNotPrecise = true;
    }

    public float getCurrentHitRadius() {
        return radius;
    }

    void Update() {
        if(GamePlayManager.gamePaused) {
            return;
        }

        RaycastHit hit = new RaycastHit();

        // If the ray finds nothing within 30 units, hit.point stays at zero, and the height
        // difference is measured from y = 0.
        Physics.Raycast(crosshair.transform.position, -Vector3.up, out hit, 30f, mapLayerMask);

        float height = Mathf.Abs(hit.point.y - playerHeight);
        if(height > goodHeightThreshold) {
            isNotOnFlat = true;
        }

        if(isNotPrecise) {
            radius += EvilTimer.gameplayTimer.deltaTime * zoomOutSpeed;
        }
        else {
            radius -= EvilTimer.gameplayTimer.deltaTime * zoomInSpeed;
        }

        // Clamp returns the bound itself, so the exact comparison with minCrossSize below holds
        // once the radius has shrunk fully.
        radius = Mathf.Clamp(radius, minCrossSize, maxCrossSize);

        if(isNotOnFlat) {
            // Textures change only on a state transition, so the flash runs once each time the
            // focused state is entered.
            if(crosshairState != CrosshairState.Loose) {
                crosshairState = CrosshairState.Loose;
                changeCrosshairGizmo(looseCrosshair);
            }
        } else {
            if(radius == minCrossSize) {
                if(crosshairState != CrosshairState.Focused) {
                    crosshairState = CrosshairState.Focused;
                    changeCrosshairGizmo(preciseCrosshair);
                }
            } else {
                if(crosshairState != CrosshairState.Generic) {
                    crosshairState = CrosshairState.Generic;
                    changeCrosshairGizmo(genericCrosshair);
                }
            }
        }

        isNotPrecise = false;
        isNotOnFlat = false;


        crosshair.transform.Rotate(0f, EvilTimer.gameplayTimer.deltaTime * rotationSpeed, 0);

        // Each part is placed on a circle of the current radius around the crosshair, turned to
        // face its centre, then given a fixed extra rotation.
        GameObject[] orderedGameObjectsArray = crosshairParts.ToArray();
        Vector3[] orderedPositionsArray = UtilityMethods.getPointsOn3dCirle(crosshairParts.Count, radius);
        for(int i = 0; i < orderedPositionsArray.Length; i++) {
            orderedGameObjectsArray[i].transform.localPosition = orderedPositionsArray[i];
            orderedGameObjectsArray[i].transform.LookAt(crosshair.transform.position);
            orderedGameObjectsArray[i].transform.rotation *= Quaternion.Euler(90, 180, 0);
        }
    }

    void changeCrosshairGizmo(Texture newTex) {
        // The texture goes on the shared material, so all crosshair parts switch together.
        // Entering the focused state also flashes each part from the player colour to white.
        newCrossMaterial.SetTexture("_ShadowTex", newTex);
        if(crosshairState == CrosshairState.Focused) {
            foreach(GameObject g in crosshairParts) {
                FlasherUtility.flashToColor(g, myBaseColor, Color.white, flashTime, crosshairFlashCurve, FlasherUtility.FlashingElement.Projector, forceOverride: true);
            }
        }
    }
}
