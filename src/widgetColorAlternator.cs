using UnityEngine;

/// <summary>
/// Swaps the widget between colours a and b every `delta` seconds of game time.
/// </summary>
public class widgetColorAlternator : MonoBehaviour 
{
	public Color a;
	public Color b;

	public float delta;

	int i = 0;

	float startTime;

	// Use this for initialization
	void Start () 
	{
		startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// With delta 0.5 the colour changes twice a second, so a full a-b cycle takes one second.
		if (Time.time -startTime > delta)
		{
			startTime = Time.time;

			if (i == 0)
				GetComponent<UIWidget>().color = a;

			if (i == 1)
				GetComponent<UIWidget>().color = b;

			i++;

			if (i > 1)
				i = 0;
		}

	}
}
