/*
 * Copies the inspector's texture, float and two vectors into global shader properties every frame,
 * so any shader that reads these globals picks up edits immediately.
 */
using UnityEngine;

public class NuvoletteTest : MonoBehaviour {
    public Texture2D nuvoletteTex;
    public float nuvoletteMUL;
    public Vector4 nuvoletteAAA;
    public Vector4 nuvoletteBBB;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        Shader.SetGlobalTexture("_Nuvolette", nuvoletteTex);
        Shader.SetGlobalFloat("_NuvoletteMUL", nuvoletteMUL);
        Shader.SetGlobalVector("_NuvoletteAAA", nuvoletteAAA);
        Shader.SetGlobalVector("_NuvoletteBBB", nuvoletteBBB);
    }
}
