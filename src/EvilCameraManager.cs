/*
 * Builds a quad just past the fade camera's near clip plane, parents it to that camera, and fades
 * the whole view to or from a colour by driving the alpha of a private material copy's "_Color".
 * Initialize runs from Start and again at the top of each fade or colour call, so the plane exists
 * before any of them touch it. curFadeColor is shared state: SetColor and FadeOutColor set it, and
 * FadeIn reuses it unless a colour is passed. The inspector flags fadein, fadeout and setcolor
 * trigger one-shot test fades from Update.
 */
using UnityEngine;

public class EvilCameraManager : MonoBehaviour {
	//------------------------FAST ACCESS STATIC------------------------
	protected static EvilCameraManager _self;

	public static EvilCameraManager Self {
		get {
			// Looks up the instance in the scene on first access and caches it; while none exists,
			// the getter returns null and searches again on the next access.
			if (_self == null) {
				_self = FindObjectOfType (typeof(EvilCameraManager)) as EvilCameraManager;
			}
			return _self;
		}
	}
	//------------------------------------------------------------------

	public Camera fadePlaneCamera;
	GameObject myPlane;
	Material myPlaneMat;
	Renderer myPlaneRenderer;
	bool planeVisible;
	Color curFadeColor;
	Camera myCam;

	public bool fadein = false;
	public bool fadeout = false;
	public bool setcolor = false;

	// Use this for initialization
	void Start () 
	{
		Initialize();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Each flag is cleared right after it fires, so ticking it in the inspector runs the
		// action once.
		if(fadeout)
		{
			FadeOutColor(Color.blue,2.0f,EasingType.Linear);
			fadeout = false;
		}
		if(fadein)
		{
			FadeIn(2.0f,EasingType.Linear);
			fadein = false;
		}
		if(setcolor)
		{
			SetColor(Color.red);
			setcolor = false;
		}
	}

	public void Initialize()
	{
		// myCam also serves as the "already built" marker, so later calls from the fade methods do
		// not rebuild the plane.
		if(myCam == null)
		{
			myCam = fadePlaneCamera;
			CreateFadePlane();
		}
	}

	public void CreateFadePlane()
	{
		// Removing the previous material and plane first lets repeated calls replace the plane
		// instead of stacking copies.
		if(myPlaneMat != null)
		{
			Destroy(myPlaneMat);
		}
		if(myPlane != null)
		{
			Destroy(myPlane);
		}
		myPlane = new GameObject("EvilGuiCameraFadePlane");
		myPlane.layer = GameOptions.evilGuiLayer;

		// There is room for three quads, but AddPlane fills only the first. The remaining triangle
		// indices stay 0, so those triangles repeat vertex 0 three times and cover no area.
		int planes = 3;
		var newVertices = new Vector3[4 * planes];
		var newUV = new Vector2[4 * planes];
		var newTriangles = new int[6 * planes];
		Mesh mesh = new Mesh();
		
		// Viewport coordinates -0.1 and 1.1 place the corners 10% beyond every screen edge, at
		// near-clip depth, so the quad overshoots the view on all sides.
		Vector3 _BL = myCam.ViewportToWorldPoint(new Vector3(-0.1f,-0.1f,myCam.nearClipPlane));
		Vector3 _BR = myCam.ViewportToWorldPoint(new Vector3(1.1f,-0.1f,myCam.nearClipPlane));
		Vector3 _TL = myCam.ViewportToWorldPoint(new Vector3(-0.1f,1.1f,myCam.nearClipPlane));
		Vector3 _TR = myCam.ViewportToWorldPoint(new Vector3(1.1f,1.1f,myCam.nearClipPlane));
		
		AddPlane(newVertices, newTriangles, newUV, 
		         _BL, _BR, _TL, _TR);
		
		mesh.vertices = newVertices;
		mesh.uv = newUV;
		mesh.triangles = newTriangles;
		mesh.RecalculateNormals();
		// The vertices were computed in world space while the plane sat at the origin; parenting
		// afterwards keeps them in place and makes the plane follow the camera.
		myPlane.transform.parent = myCam.transform;

		myPlane.AddComponent<MeshFilter>();
		MeshFilter planeFilter = myPlane.GetComponent<MeshFilter>();
		planeFilter.mesh = mesh;
		myPlaneRenderer = myPlane.AddComponent<MeshRenderer>();
		myPlaneRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		myPlaneRenderer.receiveShadows = false;

		Material FadeMat = Resources.Load ("DistributionPlaneMat", typeof(Material)) as Material;
		// A copy is used so colour changes never touch the shared Resources asset. The plane
		// starts as transparent white with its renderer off, so it stays invisible until a fade or
		// SetColor.
		myPlaneMat = Instantiate (FadeMat) as Material;
		myPlaneMat.SetColor("_Color",new Color(1.0f,1.0f,1.0f,0f));

		myPlaneRenderer.enabled = false;
		myPlane.GetComponent<MeshRenderer>().material = myPlaneMat;
	}

	/// <summary>
	/// Vertices are stored as TL, BL, TR, BR (indices 0 to 3). Triangles 0-2-3 (TL, TR, BR) and
	/// 0-3-1 (TL, BR, BL) cover the quad, and UVs are assigned in that same vertex order.
	/// </summary>
	void AddPlane(Vector3[] newVertices,int[] newTriangles,Vector2[] newUV,Vector3 _BL,Vector3 _BR,Vector3 _TL,Vector3 _TR)
	{
		int index = 0;
		int triindex = 0;
		int uvindex = 0;
		
		newVertices[index] = _TL;
		index++;
		newVertices[index] = _BL;
		index++;
		newVertices[index] = _TR;
		index++;
		newVertices[index] = _BR;
		index++;
		
		newTriangles[triindex] = 0;
		triindex++;
		newTriangles[triindex] = 2;
		triindex++;
		newTriangles[triindex] = 3;
		triindex++;
		newTriangles[triindex] = 0;
		triindex++;
		newTriangles[triindex] = 3;
		triindex++;
		newTriangles[triindex] = 1;
		triindex++;
		
		newUV[uvindex] = new Vector2(0,0);
		uvindex++;
		newUV[uvindex] = new Vector2(1,0);
		uvindex++;
		newUV[uvindex] = new Vector2(0, 1);
		uvindex++;
		newUV[uvindex] = new Vector2(1, 1);
		uvindex++;
	}

	/// <summary>
	/// The start callback sets the RGB with alpha 0 and shows the plane; each progress value
	/// becomes the alpha, ending opaque. The renderer stays on afterwards, so the colour holds
	/// until FadeIn or hidePlane.
	/// </summary>
	public Easing FadeOutColor(Color _col,float _time,EasingType _easingType)
	{
		Initialize();
		
		Easing es = Easing.easeFloat(0.0f,1.0f,_time,_easingType,RenderTimerType.UnityUpdate)
			.setOnEasingProgressFloat(delegate(Easing ease, float val) 
			{
				myPlaneMat.SetColor("_Color",new Color(curFadeColor.r,curFadeColor.g,curFadeColor.b,val));
			})
				.setOnEasingStart(delegate(Easing ease) 
				{
					curFadeColor = new Color(_col.r,_col.g,_col.b,0f);
					myPlaneRenderer.enabled = true;
					myPlaneMat.SetColor("_Color",curFadeColor);
				});
		
		return es;
	}

	/// <summary>
	/// Covers the view immediately with the opaque colour and stores it for a later FadeIn.
	/// </summary>
	public void SetColor(Color _col)
	{
		Initialize();
		curFadeColor = new Color(_col.r,_col.g,_col.b,1.0f);
		myPlaneMat.SetColor("_Color",curFadeColor);
		myPlaneRenderer.enabled = true;
	}
	
	Easing guiEasing;
	/// <summary>
	/// Only one GUI easing is tracked: the previous one is removed before the replacement is stored
	/// in guiEasing.
	/// </summary>
	public Easing FadeInGuiEffect(float _time, bool _menuAudioEffect)
	{

		//removing for easier effect tracking
		EasingManager.removeEasing(guiEasing);
		Initialize();

		guiEasing  = Easing.easeFloat(1.0f,0.0f,_time,EasingType.Linear,RenderTimerType.UnityUpdate)
			.setOnEasingProgressFloat(delegate(Easing ease, float val) 
			{
			});
		
		return guiEasing;
	}

	public Easing FadeOutGuiEffect(float _time, bool _menuAudioEffect)
	{
		//removing for easier effect tracking
		EasingManager.removeEasing(guiEasing);
		Initialize();
		
		guiEasing  = Easing.easeFloat(0.0f,1.0f,_time,EasingType.Linear,RenderTimerType.UnityUpdate)
			.setOnEasingProgressFloat(delegate(Easing ease, float val) 
			{

			})
				.setOnEasingStart(delegate(Easing ease) 
          	{

          	});
		return guiEasing;
	}

	/// <summary>
	/// The eased value overwrites the alpha, so any alpha in the passed colour is ignored. Without
	/// a colour, the last one set by SetColor or FadeOutColor is reused. The renderer is turned off
	/// once the alpha reaches 0.
	/// </summary>
	public Easing FadeIn(float _time, EasingType _easingType, Color? color = null)
	{
		if(color != null)
		{
			curFadeColor = (Color)color;
		}
		Initialize();
		myPlaneRenderer.enabled = true;

		Easing es = Easing.easeFloat(1.0f,0.0f,_time,_easingType,RenderTimerType.UnityUpdate)
			.setOnEasingProgressFloat(delegate(Easing ease, float val) 
			{
				myPlaneMat.SetColor("_Color",new Color(curFadeColor.r,curFadeColor.g,curFadeColor.b,val));
			})
				.setOnEasingComplete(delegate(Easing ease) 
				{
					myPlaneRenderer.enabled = false;
				});

		return es;
	}

	/// <summary>
	/// Both show and hide assume Initialize has already run, since myPlaneRenderer is null before
	/// that.
	/// </summary>
	public void showPlane()
	{
		myPlaneRenderer.enabled = true;
	}
	
	public void hidePlane()
	{
		myPlaneRenderer.enabled = false;
	}
}
