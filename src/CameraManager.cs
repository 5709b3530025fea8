/*
 * Keeps a name-keyed registry of scene cameras and switches which one is the main camera, firing
 * each entry's activation and deactivation callbacks and moving the "MainCamera" tag. Cameras are
 * registered in one of two ways. With addCamera the manager enables and disables the Camera
 * component and destroys the object on deletion. With addCameraHandler the caller supplies the
 * callbacks and the object is left alive on deletion. followPath starts a path easing on a
 * registered camera and keeps it on the handler so deleteCamera can cancel it, and the last
 * instance to run Awake becomes the static Self.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraHandler {
	public Transform transform;
	public bool managed;
	
	public OnActivation onActivation;
	public OnDeactivation onDeactivation;

	public delegate void OnActivation();
	public delegate void OnDeactivation();
	
	public Easing easing;
	
	/// <summary>
	/// The default callbacks toggle the Camera component on transform; addCameraHandler overwrites
	/// both, possibly with null, which is why setMainCamera checks each before calling it.
	/// </summary>
	public CameraHandler()
	{
		onActivation = delegate {
			transform.GetComponent<Camera>().enabled = true;
		};
		
		onDeactivation = delegate {
			transform.GetComponent<Camera>().enabled = false;
		};
	}
}

public class CameraManager : MonoBehaviour {
	
	CameraHandler mainCamera;
	
	Dictionary<string, CameraHandler> cameras = new Dictionary<string, CameraHandler>();
	
	public void setMainCamera(string name)
	{
		if(cameras.ContainsKey(name))
		{
			if(mainCamera!=null && mainCamera.onDeactivation!=null)
			{
				mainCamera.onDeactivation();
				mainCamera.transform.tag = "Untagged";
			}

			// The new camera's activation callback runs whenever it has one.
			if(cameras[name].onActivation!=null)
			{
				cameras[name].onActivation();
			}
			
			
			mainCamera = cameras[name];
			mainCamera.transform.tag = "MainCamera";
			
			// Re-enabling the camera fixes it being wrong after some easings.
			mainCamera.transform.GetComponent<Camera>().enabled = false; 
			mainCamera.transform.GetComponent<Camera>().enabled = true; 
		}
		else
		{
			Debug.LogError("Camera not found: " + name);
		}
	}
	
	public Transform getCamera(string name)
	{
		if(cameras.ContainsKey(name))
		{
			return cameras[name].transform;
		}
		
		return null;
	}
	
	public void addCamera(string name, Transform camera)
	{
		if(cameras.ContainsKey(name))
		{
			Debug.LogError("Duplicated camera: " + name);
			return;
		}
		
		CameraHandler newHandler = new CameraHandler();
		
		newHandler.managed = false;
		newHandler.transform = camera;
		
		cameras.Add(name, newHandler);
	}
	
	public void addCameraHandler(string name, Transform camera, CameraHandler.OnActivation onActivation, CameraHandler.OnDeactivation onDeactivation)
	{
		if(cameras.ContainsKey(name))
		{
			Debug.LogError("Duplicated camera: " + name);
			return;
		}
		
		CameraHandler newHandler = new CameraHandler();
		
		newHandler.managed = true;
		newHandler.transform = camera;
		
		newHandler.onActivation = onActivation;
		newHandler.onDeactivation = onDeactivation;
		
		
		cameras.Add(name, newHandler);
	}
	
	public void deleteCamera(string name)
	{
		if(cameras.ContainsKey(name))
		{
			EasingManager.removeEasing(cameras[name].easing);
			
			// Only unmanaged cameras are destroyed; clearing mainCamera first keeps it from
			// pointing at a destroyed object, while managed entries are only dropped from the
			// registry.
			if(!cameras[name].managed)
			{
				if(mainCamera == cameras[name])
				{
					mainCamera = null;
				}
				Destroy(cameras[name].transform.gameObject);
			}
			
			cameras.Remove(name);
		}
		else
		{
			Debug.LogError("Camera not found: " + name);
		}
	}
	
	public void reset()
	{
		mainCamera = null;
		
		// The keys are copied first because deleteCamera removes entries, and changing a
		// Dictionary while enumerating it throws InvalidOperationException.
		List<string> keys = new List<string>(cameras.Keys);
		
		foreach(string key in keys)
		{
			deleteCamera(key);
		}
		
		cameras = new Dictionary<string, CameraHandler>();
	}
	
	public Easing followPath(string name, PathScript path, float time, bool alignWithSpeed)
	{
		if(!cameras.ContainsKey(name))
		{
			Debug.LogError("Camera not found: " + name);
			return null;
		}
		
		Vector3[] pathPositions = new Vector3[path.path.Count];
		Vector3[] pathRotations = new Vector3[path.path.Count];
		
		for(int i=0; i<pathPositions.Length; i++)
		{
			pathPositions[i] = path.path[i].position;
			pathRotations[i] = path.path[i].rotation.eulerAngles;
		}
		
		// The easing is stored on the handler so deleteCamera can later pass it to
		// EasingManager.removeEasing.
		return cameras[name].easing = Easing.easePath(cameras[name].transform, path, time, "CameraManager", RenderTimerType.UnityUpdate).alignPathWithSpeed(alignWithSpeed);
	}	
	
	
	protected static CameraManager _self;
	
	public static CameraManager Self
	{
		get {
			return _self;
		}
	}
	
	void Awake() 
	{
		_self = this;
	}
}
