/*
 * Sets Unity's quality level through an instance that is looked up lazily in the scene, logging
 * each change and keeping the last requested level visible in the inspector.
 */
using UnityEngine;

public class EvilQualityManager : MonoBehaviour {

	[Header("[DEBUG]")]
	public int currentQuality = 0;

	private static EvilQualityManager _self;

	public static EvilQualityManager Self
	{
		get
		{
			if(_self == null)
			{
				_self = FindObjectOfType(typeof(EvilQualityManager)) as EvilQualityManager;
			}
			return _self;
		}
	}

	/// <summary>
	/// Start forces level 0, which replaces any level set on this component before its Start runs.
	/// </summary>
	void Start () {
		SetQualityLevel (0);
	}
		
	// Update is called once per frame
	void Update () {

	}

	public void SetQualityLevel(int _q)
	{
		Debug.Log ("Set quality level to: " + _q);
		currentQuality = _q;
		QualitySettings.SetQualityLevel (currentQuality);
	}
}
