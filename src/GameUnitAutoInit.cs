/*
 * Each Update, even in edit mode, calls init, which builds the named game unit onto this object
 * once; an empty ID skips building for good.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GameUnitAutoInit : MonoBehaviour {

	public string GameUnitID;
	private bool started;

	void Awake () 
	{
	}

	void Start()
	{

	}

	void Update () 
	{
		init();
	}
	
	public void init()
	{
		if(started == false && GameUnitID != string.Empty) 
		{
			GameUnitFactory._instantiateGameUnit(gameObject, GameUnitID, Vector3.zero, Quaternion.identity);
		}
		
		started = true;
	}
}
