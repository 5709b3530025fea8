/*
 * Each frame, times repetitions calls to doStuff in real time and, when logTime is set, logs the
 * elapsed seconds through Debug.LogError.
 */
using UnityEngine;




public sealed class TestCalvetia : MonoBehaviour {
	
	public bool logTime;
	public int repetitions;
	public int mode;


	void Awake ()
	{
		
	}

	void Update () {
		var time = Time.realtimeSinceStartup;

		for (int i = 0; i < repetitions; ++i)
		{
			doStuff();
		}

		if (logTime) 
		{
			Debug.LogError(Time.realtimeSinceStartup - time);
		}
	}

	void doStuff()
	{
		if (mode == 0) 
		{
			return;
		}
	}
}
