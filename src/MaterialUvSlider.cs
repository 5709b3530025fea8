/*
 * Scrolls the texture offset of one material over gameplay time. The material is either found by
 * name on this object's renderer and replaced there by a private copy, or handed in through
 * feedMaterial. Each frame, unless the game is paused or no material is set, the offset moves by
 * uvSlideSpeed times the gameplay delta. When a pooled-object controller on this object or its
 * parent reports activation, the offset goes back to the value the material had when it was taken.
 */
using UnityEngine;

public class MaterialUvSlider : MonoBehaviour
{
    public string materialName;
    public Vector2 uvSlideSpeed;
    int texturePropertyId;
    Material myMaterial;
    Vector2 startingOffset;
    Vector2 currentOffset;
    public bool materialFeededExternally;
    Renderer myRenderer;

    private void Awake()
    {
        texturePropertyId = GameOptions.shaderPropertyId_MainTex;
        // With an external material, nothing is set up here. myMaterial stays null and Update does
        // nothing until feedMaterial is called.
        if (materialFeededExternally)
            return;
        myRenderer = GetComponent<Renderer>();
        getMaterial();
        // Needs a material named materialName on the renderer; otherwise myMaterial is still null
        // at this point.
        startingOffset = myMaterial.GetTextureOffset(texturePropertyId);
        currentOffset = startingOffset;
    }

    public void feedMaterial(Material mat)
    {
        myMaterial = mat;
        startingOffset = myMaterial.GetTextureOffset(texturePropertyId);
        currentOffset = startingOffset;
    }

    /// <summary>
    /// Replaces the shared material whose name equals materialName with a new instance loaded from
    /// Resources, then records the new name. If no name matches, the old material is kept and its
    /// offset is re-read.
    /// </summary>
    public void setNewSliderMaterial(string switchCurrentMaterial)
    {
        Renderer r = GetComponent<Renderer>();

        for (int i = 0; i < r.sharedMaterials.Length; i++)
        {
            if (r.sharedMaterials[i].name == materialName)
            {
                materialName = switchCurrentMaterial;
                myMaterial = Instantiate((Resources.Load(switchCurrentMaterial) as Material));
                // sharedMaterials hands back a copy of the array, so the edited array must be
                // assigned back for the swap to take effect.
                Material[] mats = r.sharedMaterials;
                mats[i] = myMaterial;
                r.sharedMaterials = mats;
                break;
            }
        }

        startingOffset = myMaterial.GetTextureOffset(texturePropertyId);
        currentOffset = startingOffset;
    }

    void Start()
    {
        PooledObjectControllerBehaviour poolControl = this.GetComponent<PooledObjectControllerBehaviour>();
        if (poolControl == null)
            poolControl = transform.parent.GetComponent<PooledObjectControllerBehaviour>();
        if (poolControl == null)
            return;
        // Without a controller the offset is never reset and keeps accumulating across reuses.
        poolControl.onActivation += onObjectActivated;
    }

    void onObjectActivated(PooledObjectControllerBehaviour myself)
    {
        currentOffset = startingOffset;
        myMaterial.SetTextureOffset(texturePropertyId, currentOffset);
    }
    // Update is called once per frame
    void Update()
    {

        if (GamePlayManager.gamePaused || myMaterial == null)
            return;

        // Example: uvSlideSpeed (0.5, 0) with a delta of 0.02 moves the offset by 0.01 per frame,
        // so 0.5 per second of gameplay time.
        currentOffset += uvSlideSpeed * EvilTimer.gameplayTimer.deltaTime;
        myMaterial.SetTextureOffset(texturePropertyId, currentOffset);
    }

    void getMaterial()
    {
        if (myMaterial == null && myRenderer != null)
        {
            for (int i = 0; i < myRenderer.sharedMaterials.Length; i++)
            {
                if (myRenderer.sharedMaterials[i].name == materialName)
                {
                    // Copying keeps other renderers that share the original asset from scrolling
                    // along with this one.
                    myMaterial = new Material(myRenderer.sharedMaterials[i]);
                    Material[] mats = myRenderer.sharedMaterials;
                    mats[i] = myMaterial;
                    myRenderer.sharedMaterials = mats;
                    break;
                }
            }
        }
    }
}
