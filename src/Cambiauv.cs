/*
 * Picks a random tile of a tileX by tileY texture atlas and writes its offset to the renderer's
 * shared material on the frame go is set, then clears go.
 */
using System;
using UnityEngine;

public class CambiaUV : MonoBehaviour
{
    public int tileX;
    public int tileY;
    public bool go;


    // Update is called once per frame
    private void Update()
    {
        if (go)
            SettaUV();
    }

    private void SettaUV()
    {
        go = false;

        var rend = GetComponent<Renderer>();
        if (rend != null)
        {
            var rendMaterial = rend.sharedMaterial;
            // Offset is a whole tile index over the tile count, so tileX 4 gives 0, 0.25, 0.5 or
            // 0.75.
            var uvx = UnityEngine.Random.Range(0, tileX) * (1 / (float)tileX);
            var uvy = UnityEngine.Random.Range(0, tileY) * (1 / (float)tileY);
            rendMaterial.SetVector("_TileVec", new Vector4(uvx, uvy, 0, 0));
            rend.material = rendMaterial;
        }
    }
}
