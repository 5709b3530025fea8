/*
 * Caches textures and prefab blueprints loaded from Resources and keeps a pool of instantiated
 * objects for each name. Blueprints are keyed by the hash of the lowercased path, while pools are
 * keyed by the name exactly as it was passed. Each pooled instance carries a
 * PooledObjectController, attached through a PooledObjectControllerBehaviour component, and moves
 * between a free queue and a used set: loadAndInstantiateGameObject dequeues, positions and
 * activates it, and freeGameObject puts it back and stamps the frame. init must run before any
 * other method, because the dictionaries start out null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourceManager
{
	public static Dictionary<string, Texture2D> pooledTextures;
	/// <summary>
	/// Keyed by GetHashCode of the lowercased path, and a resource that could not be found is
	/// stored as null.
	/// </summary>
	public static Dictionary<int, GameObject> gameObjectsBlueprints;

	/// <summary>
	/// Objects that have been handed out live in these sets, while idle ones wait in the matching
	/// queue below in first-in, first-out order.
	/// </summary>
	public static Dictionary<string, HashSet<PooledObjectController>> usedGameObjectPool;
	public static Dictionary<string, Queue<PooledObjectController>> freeGameObjectPool;

	protected static ResourceManager _self;
	public static ResourceManager Self
	{
		get
		{
			if (_self == null)
			{
				_self = new ResourceManager();
			}
			return _self;
		}
	}

	/// <summary>
	/// Each dictionary is created only when it is null, so repeated calls keep the existing caches,
	/// but the console command is registered again on every call.
	/// </summary>
	public static void init()
	{
		if (pooledTextures == null)
		{
			pooledTextures = new Dictionary<string, Texture2D> ();
		}

		if (gameObjectsBlueprints == null) 
			gameObjectsBlueprints = new Dictionary<int, GameObject> ();
		
		if (usedGameObjectPool == null)
		{
			usedGameObjectPool = new Dictionary<string, HashSet<PooledObjectController>> ();
		}
		if (freeGameObjectPool == null)
		{
			freeGameObjectPool = new Dictionary<string, Queue<PooledObjectController>> ();
		}

		registerConsoleCommands ();
	}

	//returns the texture, must be located at its path within the Resources folder
	public static Texture2D loadTexture(string name)
	{
		// A texture that cannot be found is cached as null, so a failed load is not retried.
		if(!ResourceManager.pooledTextures.ContainsKey(name))
			ResourceManager.pooledTextures[name] = Resources.Load(name, typeof(Texture2D)) as Texture2D;

		return ResourceManager.pooledTextures [name];
	}

	public static void createGameObjectPool(string name, int startingPool, bool deactivateGameObject = true)
	{
		populateFreeGameObjectPool(name, startingPool, deactivateGameObject );
	}

	public static void destroyAllPooledObjects()
	{
		// Only idle objects are destroyed; objects currently handed out stay in their used sets
		// and are left untouched.
		foreach (KeyValuePair<string, Queue<PooledObjectController>> freePoolerList in freeGameObjectPool)
		{
			foreach (PooledObjectController controller in freePoolerList.Value)
			{
				if (controller != null)
					GameObject.Destroy (controller.obj);
			}
		}

		freeGameObjectPool = new Dictionary<string, Queue<PooledObjectController>> ();
	}

	/// <summary>
	/// The returned list is this shared instance and is cleared on each call, so callers must copy
	/// it before the next call.
	/// </summary>
	static List<GameObject> output = new List<GameObject>(); //recycling to avoid GC + allocs
	public static List<GameObject> populateFreeGameObjectPool(string name, int numObjects, bool deactivateGameObject = true)
	{
		output.Clear ();

		if (!freeGameObjectPool.ContainsKey (name))
		{
			freeGameObjectPool[name] = new Queue<PooledObjectController>();
		}

		// Failed creations are skipped, so the pool can grow by fewer than numObjects.
		for (int i = 0; i < numObjects; i++)
		{
			PooledObjectController controller = createNewPoolableGameObject (name);
			if (controller != null)
			{
				addToFreeGameObjectPool (controller, deactivateGameObject);
				output.Add (controller.obj);
			}
		}

		return output;
	}
		
	/// <summary>
	/// Names are hashed exactly as given, with no lowercasing, so loadGameObject finds them only if
	/// they are already lowercase. The two arrays are matched by index, and any entry that is not a
	/// GameObject is stored as null.
	/// </summary>
	public static void loadAllGameObjecsPassedAsLowercase(string[] namesWithRelativePaths , Object[] objects)
	{
		int count = namesWithRelativePaths.Length;
		for (int i = 0; i < count; i++)
		{
			gameObjectsBlueprints [namesWithRelativePaths [i].GetHashCode()] = objects [i] as GameObject;
		}
	}

	//load a gameObject and save it using the full path as a key.
	public static void loadGameObjecsPassed(string namesWithRelativePaths , GameObject loadedObject)
	{
		namesWithRelativePaths = namesWithRelativePaths.ToLower ();
		gameObjectsBlueprints [namesWithRelativePaths.GetHashCode()] = loadedObject;
	}

	public static void loadAllGameObjecsInPath( string path)
	{
		GameObject[] objs = Resources.LoadAll<GameObject>(path);
		foreach (GameObject obj in objs)
		{
			// The key is the path and the object name joined with nothing between them, so to
			// match "fx/spark" the path must end with a separator, as in "fx/" + "spark".
			string sz = path + obj.name;

			sz = sz.ToLower ();
			gameObjectsBlueprints [sz.GetHashCode()] = obj;
		}
	}

	public static GameObject loadGameObject(string name)
	{
		string szname = name.ToLower ();
		int objname = szname.GetHashCode ();
		GameObject obj;
		// A cached null also counts as found, so a path that once failed to load keeps returning
		// null.
		if (gameObjectsBlueprints.TryGetValue (objname, out obj))
			return obj;
		
		// Resources.Load receives the name in its original casing, while the key uses the
		// lowercased form.
		return gameObjectsBlueprints[objname] = Resources.Load(name, typeof(GameObject)) as GameObject;
	}

	public static GameObject preloadGameObject(string name,GameObject loadedObject)
	{
		name = name.ToLower ();
		GameObject obj;

		int objname = name.GetHashCode ();
		// An existing entry wins, and in that case loadedObject is ignored.
		if (gameObjectsBlueprints.TryGetValue (objname, out obj))
			return obj;

		return gameObjectsBlueprints[objname] = loadedObject;
	}

	public static GameObject loadAndInstantiateGameObject(string name, bool activateGameObject = true)
	{
		return loadAndInstantiateGameObject(name, Vector3.zero, Quaternion.identity, activateGameObject);
	}

	public static GameObject loadAndInstantiateGameObject(string name, Vector3 pos, Quaternion rot, bool activateGameObject = true)
	{
		PooledObjectController controller = null;
		Queue<PooledObjectController> pool;
		// The first request for a name creates its pool at the default size taken from
		// GameOptions.
		if (!freeGameObjectPool.TryGetValue (name, out pool)) {
			populateFreeGameObjectPool (name, GameOptions.Self.defaultPoolerSize, activateGameObject );
			pool = ResourceManager.freeGameObjectPool[name];
		}

		//avoid getting a pooled object which was recycled during the current frame. (avoid setactive(false) and then setactive(true) to be lost in transition)
		int failCount = 0;
		// Objects freed during this frame are moved to the back and counted. Once failCount
		// reaches the queue length, every remaining entry has been seen, so two entries freed this
		// frame end the loop after two passes with no controller.
		while (pool.Count > 0 && failCount < pool.Count) {
			controller = pool.Dequeue ();
			// Entries whose object has been destroyed are logged and dropped rather than put back
			// in the queue.
			if (controller.obj == null) {
				Debug.LogError ("null object in pooler: " + name);
				controller = null;
			} else if (controller.pooledOnFrame == Time.frameCount) {
				pool.Enqueue (controller);
				controller = null;
				failCount++;
			} else {
				break;
			}
		}

		// A single new object is created and lands at the back of the queue. Rotating the oldCount
		// older entries brings it to the front: with two skipped entries the count goes from 2 to
		// 3, two rotations follow, and the new object is dequeued. If creation fails the count is
		// unchanged and null is returned.
		if (controller == null) {
			int oldCount = pool.Count;
			populateFreeGameObjectPool (name, 1, activateGameObject);
			if (pool.Count == oldCount)
				return null;
			for (int i = 0; i < oldCount; i++)
				pool.Enqueue (pool.Dequeue ());
			controller = pool.Dequeue ();
		}

		controller.obj.transform.SetPositionAndRotation (pos, rot);
		addToUsedGameObjectPool (controller, activateGameObject);
		return controller.obj;
	}

	public static bool freeGameObject(GameObject pooledObject, bool addToFreeObjectPool = true, bool deactivateGameObject = true)
	{
		// The method returns false for a null object, an object without the pool component, an
		// unknown pool, or an object not in the used set, and that last check also rejects freeing
		// the same object twice.
		if (pooledObject == null)
			return false;

		PooledObjectControllerBehaviour behaviour = pooledObject.GetComponent<PooledObjectControllerBehaviour> ();
		PooledObjectController controller = null;
		if (behaviour != null)
			controller = behaviour.controller;

		if(controller == null)
		{
			Debug.LogError("ResourceManager, freeGameObject: unable to find PooledObjectController for object: "+pooledObject.name);
			return false;
		}

		HashSet<PooledObjectController> pool;

		if(!ResourceManager.usedGameObjectPool.TryGetValue(controller.poolID, out pool))
		{
			Debug.LogError("ResourceManager, freeGameObject key "+controller.poolID+" not present in pooler!");
			return false;
		}

		if (!pool.Remove (controller))
		{
			Debug.LogError ("ResourceManager, freeGameObject Object " + controller.poolID + " not present in pooler!");
			return false;
		}

		// Passing false leaves the object in neither collection, so its pool stops tracking it.
		if(addToFreeObjectPool)
			addToFreeGameObjectPool(controller , deactivateGameObject, true);

		return true;
	}

	public static int getTotalPoolsForObject(string objectname)
	{
		HashSet<PooledObjectController> usedPool = null;
		// Returns 0 when nothing with this name has been handed out, even if idle objects exist.
		if(!ResourceManager.usedGameObjectPool.TryGetValue (objectname, out usedPool))
			return 0;
		
		Queue<PooledObjectController> freePool = null;
		if(!ResourceManager.freeGameObjectPool.TryGetValue(objectname, out freePool))
			return usedPool.Count;

		return usedPool.Count + freePool.Count;
	}

	public static void addToFreeGameObjectPool(PooledObjectController objectToAdd, bool deactivateGameObject = true, bool recycled = false)
	{
		if (recycled) 
		{
			// The frame stamp lets loadAndInstantiateGameObject skip objects freed during this
			// frame, while objects from the initial population keep -1.
			objectToAdd.pooledOnFrame = Time.frameCount;
		}

		Queue<PooledObjectController> pool;
		if (!ResourceManager.freeGameObjectPool.TryGetValue (objectToAdd.poolID, out pool))
		{
			Queue<PooledObjectController> poolqueue = new Queue<PooledObjectController> ();
			ResourceManager.freeGameObjectPool [objectToAdd.poolID] = poolqueue;
			pool = poolqueue;
		}

		pool.Enqueue (objectToAdd);
		// Deactivation listeners run before SetActive(false), while the object is still active.
		objectToAdd.behaviour.onDeactivate();
		if (deactivateGameObject) {
			objectToAdd.obj.gameObject.SetActive (false);
		}
	}

	public static void addToUsedGameObjectPool(PooledObjectController objectToAdd, bool activateGameObject = true)
	{
		HashSet<PooledObjectController> pool;
		if (!ResourceManager.usedGameObjectPool.TryGetValue (objectToAdd.poolID, out pool))
		{
			HashSet<PooledObjectController> poolqueue = new HashSet<PooledObjectController> ();
			ResourceManager.usedGameObjectPool [objectToAdd.poolID] = poolqueue;
			pool = poolqueue;
		}

		pool.Add (objectToAdd);

		if (activateGameObject) {
			objectToAdd.obj.SetActive (true);
		}

		// Activation listeners run only after the object has been positioned and activated.
		objectToAdd.behaviour.onActivate ();
	}

	public static PooledObjectController createNewPoolableGameObject(string name)
	{
		GameObject obj;
		try
		{
			// Instantiate throws when loadGameObject returns null, and the catch turns that into a
			// logged null result. Renaming the instance removes the clone suffix Unity adds.
			obj = GameObject.Instantiate(ResourceManager.loadGameObject(name));
			obj.name = name;
		}
		catch (System.Exception ex)
		{
			Debug.LogException (ex);
			Debug.LogError ("createNewPoolableGameObject: object not found '" + name + "'");
			return null;
		}
			
		PooledObjectController controller = new PooledObjectController(obj);

		controller.poolID = name;
		// Each component with an onObjectActivated method receives the behaviour once, at
		// creation, and not each time the object is reused.
		controller.obj.SendMessage ("onObjectActivated" ,controller.behaviour, SendMessageOptions.DontRequireReceiver);

		return controller;
	}

	#region Console Commands
	public static void registerConsoleCommands()
	{
		EvilConsole.registerCommand ("poolermanager", poolerCommandDelegate, "displays object pooler info: poolermanager <list,savelist>");
	}

	public static void poolerCommandDelegate(string cmd, string par, string[] parArray)
	{
		EvilConsole.title ("PoolerManager");

		if (par == "list") {
			// The table lays out the name left-aligned in 70 characters, followed by the used,
			// free and total counts, each right-aligned in 8.
			EvilConsole.log (string.Format ("{0,-70}{1,8}{2,8}{3,8}", "Object", "Used", "Free", "Size"));
			foreach(KeyValuePair<string , HashSet<PooledObjectController>> usedPoolerList in ResourceManager.usedGameObjectPool)
			{
				EvilConsole.log (string.Format ("{0,-70}{1,8}{2,8}{3,8}", usedPoolerList.Key, usedPoolerList.Value.Count, ResourceManager.freeGameObjectPool [usedPoolerList.Key].Count, usedPoolerList.Value.Count + ResourceManager.freeGameObjectPool [usedPoolerList.Key].Count));
			}
		}

		if (par == "savelist") {
			string output = string.Format ("{0,-70}{1,8}{2,8}{3,8}", "Object", "Used", "Free", "Size") + "\n";
			foreach (KeyValuePair<string , HashSet<PooledObjectController>> usedPoolerList in ResourceManager.usedGameObjectPool)
			{
				output += string.Format ("{0,-70}{1,8}{2,8}{3,8}", usedPoolerList.Key, usedPoolerList.Value.Count, ResourceManager.freeGameObjectPool [usedPoolerList.Key].Count, usedPoolerList.Value.Count + ResourceManager.freeGameObjectPool [usedPoolerList.Key].Count) + "\n";
			}
			// savelist writes the same table to poolerstats.txt instead of the console.
			EvilFileSystem.Self.WriteAllText ("poolerstats.txt", output, false);
		}
	}
	#endregion
}

public class PooledObjectController
{
	public GameObject obj;
	public string poolID;
	public PooledObjectControllerBehaviour behaviour;
	/// <summary>
	/// -1 never equals a frame count, so a freshly created object is never skipped as just
	/// recycled.
	/// </summary>
	public int pooledOnFrame = -1;

	public PooledObjectController(GameObject _obj)
	{
		obj = _obj;
		// The behaviour on the object and this controller refer to each other, which is how
		// freeGameObject finds the controller from a GameObject.
		behaviour = obj.AddComponent<PooledObjectControllerBehaviour> ();
		behaviour.controller = this;
	}

}

public class PooledObjectControllerBehaviour : MonoBehaviour
{
	public PooledObjectController controller;

	public delegate void ObjectActivated(PooledObjectControllerBehaviour mySelf);
	/// <summary>
	/// Raised by addToUsedGameObjectPool after activation and by addToFreeGameObjectPool before
	/// deactivation.
	/// </summary>
	public event ObjectActivated onActivation;

	public delegate void ObjectDeactivated(PooledObjectControllerBehaviour mySelf);
	public event ObjectActivated onDeactivation;

	public void onDeactivate()
	{
		if(onDeactivation != null)
			onDeactivation (this);
	}

	public void onActivate()
	{
		if(onActivation != null)
			onActivation (this);
	}
}
