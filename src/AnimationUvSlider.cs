/*
 * Maps a control bone's local position to the main texture offset of this renderer's material, so
 * animating the bone selects or scrolls through cells of a texture atlas. Start computes the size
 * of one cell in UV space and clears the material. Update does nothing on the first frame and
 * resolves the material on the second. From then on it converts the bone position to an offset
 * each frame and writes it only when the value changed. Manual mode stops the bone mapping so
 * callers can set a column and row directly, and leaving manual mode returns the offset to cell
 * (0,0).
 */
using UnityEngine;

public class AnimationUvSlider : MonoBehaviour {
    #region original
    public int        atlasRows        = 4;
    public int        atlasCols        = 4;
    public Transform  controlBone;
    public bool       duplicateMaterial;
    public bool       switchCoordinates = true;
    public float      yOffset;
    public bool       rawControlBone;
    public bool       flipHorizontalCoordinate;


    /// <summary>
    /// Set in Awake. setManualPosition reads it again if it is still zero.
    /// </summary>
    private int       texturePropertyId;
    [HideInInspector]
    public Material   material;

    /// <summary>
    /// These are the reciprocals of atlasRows and atlasCols, computed in Start. With a 4 x 4 atlas
    /// each factor is 0.25, the width or height of one cell in UV space.
    /// </summary>
    private float     atlasRowsFactor;
    private float     atlasColsFactor;
    private Renderer  myRenderer;
    private bool      hasControlBone;
    private Vector2   lastTextureOffset;
    private bool      _manualMode = false;

    /// <summary>
    /// Update uses these flags in order. The first frame returns early, and the second resolves the
    /// material once. Start resets firstFrame but leaves secondFrame alone.
    /// </summary>
    private bool      firstFrame = true;
    private bool      secondFrame = true;

    private void Awake() {
        texturePropertyId = GameOptions.shaderPropertyId_MainTex;
        myRenderer        = GetComponent<Renderer>();
    }

    void Start() {
        atlasColsFactor = 1f / (float) atlasCols;
        atlasRowsFactor = 1f / (float) atlasRows;
        // Any material assigned earlier is dropped, so checkMaterial picks the material again from
        // the renderer.
        material = null;
        firstFrame = true;
        hasControlBone = controlBone != null;
    }

    void Update() {
        if (firstFrame) {
            firstFrame = false;
            return;
        }

        if (secondFrame) {
            checkMaterial();
            secondFrame = false;
        }

        // If there is no control bone or manual mode is on, the offset is left as it is.
        if (!hasControlBone || manualMode) {
            return;
        }

        Vector2 textureOffset;

        Vector3 pos = controlBone.localPosition;
        // In raw mode the bone position becomes the offset directly. In the other branch it is
        // snapped to whole cells.
        if (rawControlBone) {
            // switchCoordinates chooses which bone axis drives U. Here z drives U and x plus
            // yOffset drives V, negated. flipHorizontalCoordinate only inverts the sign of U.
            if (switchCoordinates) {
                if (flipHorizontalCoordinate) {
                    textureOffset = new Vector2(  pos.z,  -(pos.x + yOffset));
                } else {
                    textureOffset = new Vector2(- pos.z,  -(pos.x + yOffset));
                }
            } else {
                if (flipHorizontalCoordinate) {
                    textureOffset = new Vector2(  pos.x, -(pos.z + yOffset));
                } else {
                    textureOffset = new Vector2(- pos.x, -(pos.z + yOffset));
                }
            }
        } else {
            if (switchCoordinates) {
                // The position is scaled by 10, rounded to a whole cell index, and multiplied by
                // the cell size. For example, with 4 columns and x + yOffset = 0.26, round(2.6) =
                // 3 and 3 * 0.25 = 0.75.
                float halfX = Mathf.Round((pos.x + yOffset) * 10f) * atlasColsFactor;
                float halfZ = Mathf.Round(pos.z * 10f)   * atlasRowsFactor;

                if (flipHorizontalCoordinate) {
                    textureOffset = new Vector2(- halfZ, -halfX);
                } else {
                    textureOffset = new Vector2(  halfZ, -halfX);
                }
            } else {
                // Without switchCoordinates the axes swap. x uses the row factor and z plus
                // yOffset uses the column factor.
                float halfX = Mathf.Round(pos.x * 10f) * atlasRowsFactor;
                float halfZ = Mathf.Round((pos.z + yOffset) * 10f) * atlasColsFactor;

                if (flipHorizontalCoordinate) {
                    textureOffset = new Vector2( halfX, -halfZ);
                } else {
                    textureOffset = new Vector2(-halfX, -halfZ);
                }
            }
        }

        // lastTextureOffset starts at zero, so an offset that is zero from the start is never
        // written here.
        if (textureOffset != lastTextureOffset) {
            material.SetTextureOffset(texturePropertyId, textureOffset);
            lastTextureOffset = textureOffset;
        }
    }

    /// <summary>
    /// Setting this to false first writes cell (0,0), then clears lastTextureOffset so the next
    /// bone-driven offset that differs from zero is written again. Setting it to true only stops
    /// the mapping in Update and leaves the current offset in place.
    /// </summary>
    public bool manualMode {
        get { return _manualMode; }
        set {
            if (! value) {
                setManualPosition(0, 0);
                lastTextureOffset = Vector2.zero;
            }

            _manualMode = value;
        }
    }

    /// <summary>
    /// Resolves the material first, so this works even before Update has done so. Column 2, row 1
    /// in a 4 x 4 atlas gives the offset (0.5, -0.25). Before Start runs, both factors are still 0.
    /// </summary>
    public void setManualPosition(int col, int row) {
        checkMaterial();

       if (texturePropertyId == 0) {
           texturePropertyId = GameOptions.shaderPropertyId_MainTex;
       }

       material.SetTextureOffset(
           texturePropertyId,
           new Vector2(
               (float) col * atlasColsFactor,
               (float) -row * atlasRowsFactor));
    }

    /// <summary>
    /// The renderer's first material is used when it has exactly one, and index 1 otherwise. With
    /// duplicateMaterial set, the material comes from Renderer.material/materials, so Unity makes a
    /// copy for this renderer. Otherwise the shared material is used, and offset changes then
    /// affect every renderer that uses it.
    /// </summary>
    private void checkMaterial() {
        if (material == null ) {
            if (duplicateMaterial) {
                if (myRenderer.sharedMaterials.Length == 1){
                    material = myRenderer.material;
                } else {
                    material = myRenderer.materials[1];
                }
                duplicateMaterial = false;
            } else {
                if (myRenderer.sharedMaterials.Length == 1) {
                    material = myRenderer.sharedMaterial;
                } else {
                    material = myRenderer.sharedMaterials[1];
                }
            }
        }
    }
    #endregion
}
