/*
 * Fades a singleton full-screen UITexture toward opaque or transparent, running Update only while
 * a fade is pending. toggleCurtain stores the target in the static isCuratinEnabled, sets the
 * duration and one kind of completion callback (a logic-engine block or a delegate), and enables
 * the component. Update steps the alpha each frame. Once wasEnabled has caught up with the target,
 * Update disables itself and fires the callback. setCurtainImmediate and reset jump straight to a
 * state and drop any pending callbacks.
 */
using UnityEngine;

public class BlackCurtainManager : MonoBehaviour 
{
	protected static BlackCurtainManager _self = null;

	public static BlackCurtainManager Self
	{
		get
		{
			return _self;
		}
	}

	void Awake()
	{
		_self = this;
		myTexture = GetComponent<UITexture>();
	}

	private UITexture		myTexture;
	private float			fadeTime = 0.0f;

	/// <summary>
	/// Static target state that Update compares against wasEnabled.
	/// </summary>
	public static bool 		isCuratinEnabled = false;
	private bool			wasEnabled = false;

	public UILabel			curtainLabel;

	[System.NonSerialized]
	private LEBlock			fadeFinished = null;
	
	public delegate void 	OnCurtainToggleEnd();

	private event 			OnCurtainToggleEnd onCurtainToggleEnd;

	void Update()
	{
		// The target has been reached, or was never changed, so updating stops and the callback
		// fires. The block is cleared so it fires only once, but the delegate stays set.
		if ( wasEnabled == isCuratinEnabled )
		{
			enabled = false;

			if ( fadeFinished != null )
			{
				fadeFinished.propagate("OnComplete",false,null);
				fadeFinished = null;
			}

			if ( onCurtainToggleEnd != null )
			{
				onCurtainToggleEnd();
			}
			
			return;
		}

		if ( isCuratinEnabled )
		{
			if ( fadeTime != 0.0f )
			{
				// With fadeTime 0.5 the rate is 2 alpha per second, so at 60 fps each frame adds
				// about 0.033 and a full fade takes about 30 frames.
				float multiplier = 1.0f / fadeTime;
				myTexture.alpha = Mathf.Clamp01( myTexture.alpha + (Time.deltaTime * multiplier) );
			}
			else
			{
				myTexture.alpha = 1.0f;
			}

			if ( myTexture.alpha >= 1.0f )
			{
				// Setting wasEnabled marks the fade complete, so the next Update takes the
				// early-exit branch.
				wasEnabled = isCuratinEnabled;
			}
		}
		else
		{
			if ( fadeTime != 0.0f )
			{
				float multiplier = 1.0f / fadeTime;
				myTexture.alpha = Mathf.Clamp01( myTexture.alpha - (Time.deltaTime * multiplier) );
			}
			else
			{
				myTexture.alpha = 0.0f;
			}

			if ( myTexture.alpha <= 0.0f )
			{
				wasEnabled = isCuratinEnabled;
			}
		}
	}

	public void			setCurtainImmediate( bool curtainEnabled )
	{
		// Matching both flags means Update would find nothing to fade.
		wasEnabled = isCuratinEnabled = curtainEnabled;

		if ( curtainEnabled )
		{
			myTexture.alpha = 1.0f;
		}
		else
		{
			myTexture.alpha = 0.0f;
		}

		fadeFinished = null;
		onCurtainToggleEnd = null;
		enabled = false;
	}

	public void			toggleCurtain( bool curtainEnabled, float time , LEBlock callbackBlock )
	{
		isCuratinEnabled = curtainEnabled;
		fadeTime = time;
		fadeFinished = callbackBlock;
		// Clearing the other callback kind ensures that only the block given here is notified.
		onCurtainToggleEnd = null;
		enabled = true;
	}

	public void			toggleCurtain( bool curtainEnabled, float time, OnCurtainToggleEnd _onCurtainToggleEnd = null )
	{
		isCuratinEnabled = curtainEnabled;
		fadeTime = time;
		onCurtainToggleEnd = _onCurtainToggleEnd;
		fadeFinished = null;
		enabled = true;
	}

	public void			reset()
	{
		wasEnabled = false;
		isCuratinEnabled = false;
		myTexture.alpha = 0.0f;

		fadeFinished = null;
		onCurtainToggleEnd = null;
		enabled = false;

		curtainLabel.enabled = false;
	}

	public void 		setCurtainLabel( bool labelEnabled, string text )
	{
		curtainLabel.enabled = labelEnabled;

		if(labelEnabled == true )
		{
			curtainLabel.text = text;
		}
		else
		{
			curtainLabel.text = string.Empty;
		}
	}
}
