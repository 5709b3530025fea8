/*
 * Editor tool, run by ticking inspector booleans, that bakes a flow map for water or lava
 * materials. GO switches the materials to a depth-reveal shader and fits a top-down camera over
 * the combined renderer bounds of scene. It renders to a square texture, reads it back, then
 * restores the real shader. ProcessTexture turns that image into a direction map that pushes away
 * from dark pixels, blurs it twice, and assigns it as _FlowMap on the chosen materials and as the
 * debug material's main texture. The other booleans swap shaders on demand.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WaterBaker : MonoBehaviour {

	[Header("[REFERENCES]")]
	public GameObject scene;
	public Camera bakerCam;	
	public Material[] waterMats;
	public Material[] lavaMats;
	public Material debugMat;
	public Shader realWaterShader;
	public Shader depthRevealShader;
	public Shader realLavaShader;

	[Header("[PARAMETERS]")]
	public int rtSize;

	[Header("[COMMANDS]")]
	public bool GO;
	public WaterLava waterOrLava;
	public bool SETWATERSHADER;
	public bool SETWATERDEPTHSHADER;
	public bool SETLAVASHADER;
	public bool SETLAVADEPTHSHADER;

	[Header("[DEBUG]")]
	public RenderTexture rt;
	public Texture2D sTex;
	public Texture2D dTex;

	private Renderer[] rends;
	private GameObject cube;
	private Bounds bounds;

	// Use this for initialization
	void Start () {

	}

	void CalculateMapExtents()
	{
		rends = scene.GetComponentsInChildren<Renderer>();
		// This needs at least one Renderer under scene; the first one seeds the bounds that the
		// rest enlarge.
		bounds = rends[0].bounds;
		for (int i=1;i<rends.Length;i++)
		{
			bounds.Encapsulate(rends[i].bounds);
		}
		cube.transform.position = bounds.center;
		cube.transform.localScale = bounds.size;
		Debug.Log("Bounds size: "+bounds.size);
		Debug.Log("Bounds min: "+bounds.min);
		Debug.Log("Bounds max: "+bounds.max);
		Debug.Log("Bounds center: "+bounds.center);
	}

	// Update is called once per frame
	void Update () {
	
		if (GO)
		{
			// Create map depth image
			// 1) Instantiate a top camera
			// Unset
			GO = false;
			// Initial checks
			if (scene==null)
			{
				Debug.Log("No scene selected");
				return;
			}
			if (waterOrLava == WaterLava.Water){
				SetWaterDepthShader();
			}else{
				SetLavaDepthShader();
			}
			// Get cube
			cube = GameObject.Find("Cube");
			if (cube==null)
			{
				cube = GameObject.Instantiate(Resources.Load("CubeExtentsBlack") as GameObject)as GameObject;
				cube.name = "Cube";
			}
			// Map size
			CalculateMapExtents();
			// Push camera on top
			bakerCam.transform.position = cube.transform.position+new Vector3(0,10,0);
			bakerCam.transform.eulerAngles = new Vector3(90,0,0);
			// Viewing parameters
			bakerCam.orthographicSize = (bounds.size.z/2.0f);
			float xs = bounds.size.x;
			float zs = bounds.size.z;
			float aspect = xs / zs;
			bakerCam.aspect = aspect;
			// Generate RT
			rtSize = Mathf.Clamp(rtSize,32,8192);
			rt = new RenderTexture(rtSize,rtSize,16,RenderTextureFormat.ARGB32);
			rt.antiAliasing = 8;
			// Bind and render
			bakerCam.targetTexture = rt;
			bakerCam.Render();
			// Unbinding after the single Render sends the camera's later renders to the screen
			// again.
			bakerCam.targetTexture = null;
			// Save
			SaveRT();
			if (waterOrLava == WaterLava.Water){
				SetWaterShader();
			}else{
				SetLavaShader();
			}
			// Filter and assemble
			ProcessTexture();
			// Kill cube
			GameObject.DestroyImmediate(cube);
			Debug.Log("Done");
		}
		if (SETWATERSHADER)
		{
			SETWATERSHADER = false;
			SetWaterShader();
		}
		if (SETWATERDEPTHSHADER)
		{
			SETWATERDEPTHSHADER = false;
			SetWaterDepthShader();
		}
		if (SETLAVASHADER)
		{
			SETLAVASHADER = false;
			SetLavaShader();
		}
		if (SETLAVADEPTHSHADER)
		{
			SETLAVADEPTHSHADER = false;
			SetLavaDepthShader();
		}
	}

	void ProcessTexture()
	{
		for (int j = 0; j < sTex.height; j++)
		{
			for (int i = 0; i < sTex.width; i++)
			{
				byte c =  lum(sTex,i,j);
				// lum truncates r*255, so only pixels with red below 1/255 count as empty and get
				// the neutral colour (0.5, 0.5, 1).
				if (c<1)
				{
					dTex.SetPixel(i,j,new Color(0.5f,0.5f,1f));
				}
				else{
					float x = 0.5f;
					float y = 0.5f;
					// Each empty neighbour, including out-of-range ones, pushes the value away
					// from it. Empty on the left only gives x = 1; empty on both sides gives 0.5.
					if (lum(sTex,i-1,j)==0)
					{
						x += 0.5f;
					}
					if (lum(sTex,i+1,j)==0)
					{
						x -= 0.5f;
					}
					if (lum(sTex,i,j-1)==0)
					{
						y += 0.5f;
					}
					if (lum(sTex,i,j+1)==0)
					{
						y -= 0.5f;
					}
					dTex.SetPixel(i,j,new Color(x,y,1f));
				}
			}
		}
		dTex.Apply();
		// Two passes of the 3x3 average soften the hard 0, 0.5 and 1 steps.
		Filtering(dTex,1);
		Filtering(dTex,1);
		// Bind texture to the mats
		int matCount = waterOrLava == WaterLava.Water ? waterMats.Length : lavaMats.Length;
		for  (int i=0;i<matCount;i++)
		{
			if (waterOrLava == WaterLava.Water){
				waterMats[i].SetTexture("_FlowMap",dTex);
			}else{
				lavaMats[i].SetTexture("_FlowMap",dTex);
			}
		}
		debugMat.SetTexture("_MainTex",dTex);
	}

	void Filtering(Texture2D _sTex, int _k)
	{
		Texture2D _dTex = new Texture2D (_sTex.width, _sTex.height,_sTex.format,false);
		// Reads come from this copy, so pixels already averaged in this pass do not feed their
		// neighbours.
		Graphics.CopyTexture(_sTex,_dTex);
		for (int j=0;j<_dTex.height;j++)
		{
			for (int i=0;i<_dTex.width;i++)
			{
				Color c = col(_dTex,i-_k,j-_k);
				c += col(_dTex,i,j-_k);
				c += col(_dTex,i+_k,j-_k);
				c += col(_dTex,i-_k,j);
				c += col(_dTex,i,j);
				c += col(_dTex,i+_k,j);
				c += col(_dTex,i-_k,j+_k);
				c += col(_dTex,i,j+_k);
				c += col(_dTex,i+_k,j+_k);
				// Out-of-range taps count as the neutral colour, so border pixels drift toward it.
				c /= 9;
				_sTex.SetPixel(i,j,c);
			}
		}
		_sTex.Apply();
		GameObject.DestroyImmediate(_dTex);
	}

	byte lum(Texture2D _t, int _x, int _y)
	{
		if (_x<0||_x>=_t.width||_y<0||_y>=_t.height)
		{
			return 0;
		}
		return (byte)(_t.GetPixel(_x,_y).r*255);
	}

	Color col(Texture2D _t, int _x, int _y)
	{
		if (_x<0||_x>=_t.width||_y<0||_y>=_t.height)
		{
			return new Color(0.5f,0.5f,1f);
		}
		return _t.GetPixel(_x,_y);
	}

	void SetWaterShader()
	{
		rends = scene.GetComponentsInChildren<Renderer>();
		for  (int i=0;i<waterMats.Length;i++)
		{
			waterMats[i].shader = realWaterShader;
		}
	}

	void SetLavaShader()
	{
		rends = scene.GetComponentsInChildren<Renderer>();
		for  (int i=0;i<lavaMats.Length;i++)
		{
			lavaMats[i].shader = realLavaShader;
		}
	}
	
	
	void SetWaterDepthShader()
	{
		rends = scene.GetComponentsInChildren<Renderer>();
		for  (int i=0;i<waterMats.Length;i++)
		{
			waterMats[i].shader = depthRevealShader;
		}
	}

	void SetLavaDepthShader()
	{
		rends = scene.GetComponentsInChildren<Renderer>();
		for  (int i=0;i<lavaMats.Length;i++)
		{
			lavaMats[i].shader = depthRevealShader;
		}
	}
	
	// All work around save rt
	void SaveRT()
	{
		// ReadPixels copies from the active render texture, so rt must be active during the read;
		// it is cleared afterwards.
		RenderTexture.active = rt;
		sTex = new Texture2D(rt.width,rt.height,TextureFormat.RGB24,false);
		sTex.ReadPixels(new Rect(0,0,rt.width,rt.height),0,0);
		sTex.Apply();
		RenderTexture.active = null;
		// Init resulting texture
		dTex = new Texture2D(rt.width,rt.height,TextureFormat.RGB24,false);
	}

}
