using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Dispatcher to handle coroutines on the main thread.
/// Use to push enumerators for C# threads.
/// </summary>
public class UnityMainThreadDispatcher : MonoBehaviour
{
	/// <summary>
	/// Static, so work queued from any thread is shared by all instances; every access takes the
	/// lock.
	/// </summary>
	private static readonly Queue<Action> _executionQueue = new Queue<Action>();

	public void Update() {
		lock(_executionQueue) {
			// Runs everything queued so far while holding the lock, so an action that enqueues
			// from the main thread still proceeds since the lock is re-entrant.
			while (_executionQueue.Count > 0) {
				_executionQueue.Dequeue().Invoke();
			}
		}
	}

	/// <summary>
	/// Locks the queue and adds the IEnumerator to the queue
	/// </summary>
	/// <param name="action">IEnumerator function that will be executed from the main thread.</param>
	public void Enqueue(IEnumerator action) {
		lock (_executionQueue) {
			_executionQueue.Enqueue(() => {
				StartCoroutine(action);
			});
		}
	}

	/// <summary>
	/// Locks the queue and adds the Action to the queue
	/// </summary>
	/// <param name="action">function that will be executed from the main thread.</param>
	public void Enqueue(Action action)
	{
		// Plain actions are wrapped in a coroutine so both overloads run through StartCoroutine.
		Enqueue(ActionWrapper(action));
	}
	IEnumerator ActionWrapper(Action a)
	{
		a();
		yield return null;
	}


	private static UnityMainThreadDispatcher _instance = null;

	public static bool Exists() {
		return _instance != null;
	}

	public static UnityMainThreadDispatcher Instance() {
		if (!Exists ()) {
			return null;
		}
		return _instance;
	}


	void Awake() {
		// Only the first instance registers and persists across scene loads.
		if (_instance == null) {
			_instance = this;
			DontDestroyOnLoad(this.gameObject);
		}
	}

	void OnDestroy() {
		// Only the registered instance clears the reference.
		if (_instance == this) {
			_instance = null;
		}
	}


}
