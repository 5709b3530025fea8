/*
 * Polls Screen width and height every frame and passes the latest size to each registered
 * observer, at most once per screenUpdateMinInterval seconds of Time.time. A change only sets a
 * pending flag, so several resizes inside one interval produce a single notification carrying the
 * final size. Awake records the starting size and makes this instance the static Self, replacing
 * any earlier one.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenResizeDetector : MonoBehaviour {

	private int savedScreenHeight;						
	private int savedScreenWidth;						
				
	private bool screenChanged;							
	private float lastScreenUpdate;						
	private float screenUpdateMinInterval = 0.25f;		
	private List<IScreenUpdateObserver> obserbersList = new List<IScreenUpdateObserver>();						
	
	protected static ScreenResizeDetector _self;
	
	//For isntance with any object
	public static ScreenResizeDetector Self
	{
		get
		{
			return _self;
		}
	}
	
	private void Awake()
	{
		_self = this;
        savedScreenWidth = Screen.width;
        savedScreenHeight = Screen.height;
    }
	
	private void Update()
	{

		int width = Screen.width;
		int height = Screen.height;
		
		if (savedScreenWidth != width)
		{
			screenChanged = true;
			savedScreenWidth = width;
		}
		
		if (savedScreenHeight != height)
		{
			screenChanged = true;
			savedScreenHeight = height;
		}

		float currentTime = Time.time;
		// The comparison is strict: with the 0.25 s interval and lastScreenUpdate still 0, a first
		// resize is reported only once Time.time passes 0.25.
		if (screenChanged && currentTime > lastScreenUpdate + screenUpdateMinInterval)
		{
			foreach (IScreenUpdateObserver obs in obserbersList)
			{
				obs.screenUpdated(savedScreenWidth,savedScreenHeight);
			}
			lastScreenUpdate = currentTime;
			screenChanged = false;
		}
	}
	
	public void registerObserver(IScreenUpdateObserver obs)
	{
		obserbersList.Add(obs);
	}
	
	public void unregisterObserver(IScreenUpdateObserver obs)
	{
		obserbersList.Remove(obs);
	}

}
