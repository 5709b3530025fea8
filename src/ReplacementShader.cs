using UnityEngine;

public class ReplacementShader : MonoBehaviour {
    public Shader shad;
	// Use this for initialization
	void Start () {
        Camera cam = GetComponent<Camera>();
        // With a tag given, objects whose shaders lack it are not drawn.
        cam.SetReplacementShader(shad, "stocazzo");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
