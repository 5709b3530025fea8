/*
 * Every frame, copies the boneHandle vector into the main-texture offset of this renderer's
 * material, which slides its UVs. The material instance is fetched only while the application is
 * playing.
 */
using UnityEngine;

public class BoneHandleToUvSlide : MonoBehaviour
{
    [HideInInspector]
    public Vector2 boneHandle;

    private Material targetMaterial = null;
    private int texturePropertyId;


    // Use this for initialization
    void Start()
    {
        if (Application.isPlaying)
        {
            targetMaterial = GetComponent<Renderer>().material;
        }

        texturePropertyId = GameOptions.shaderPropertyId_MainTex;
    }

    // Update is called once per frame
    void Update()
    {
        targetMaterial.SetTextureOffset(texturePropertyId, boneHandle);
    }

}
