/*
 * Plays a horizontal sprite strip on a texture. While the texture is enabled and the game is not
 * paused, it advances one frame every frameTime seconds of interface time, wrapping after columns
 * frames, by shifting the uvRect to that frame's column.
 */
using UnityEngine;

public class SuperchargedManeGui : MonoBehaviour 
{
	public float frameTime;
	public int columns = 4;
    private float lastFrame;
	private int frame;

	private UITexture texture;

	public void toggleSuperchargedMane(bool enabled)
	{
		texture.enabled = enabled;
	}

	// Use this for initialization
	void Awake ()
	{
		texture = GetComponent<UITexture>();
		texture.enabled = false;
	}
	
	void Update ()
	{
		if(!texture.enabled || GamePlayManager.gamePaused)
		{
			return;
		}

		if(EvilTimer.interfaceTimer.time - lastFrame > frameTime)
		{
			if(frame+1 >= columns)
			{
				frame = 0;
			}
			else
			{
				frame++;
			}
			setFrame();
		}
	}

	private void setFrame()
	{
		// With 4 columns and frame 2, the rect starts at x 0.5 and is 0.25 wide.
		texture.uvRect = new Rect((1.0f/(float)columns) * frame, 0.0f, 1.0f/(float)columns, 1.0f);
        lastFrame = EvilTimer.interfaceTimer.time;
	}
}
