/*
 * Animates a UITexture by moving its uvRect offset. It either slides the offset continuously by
 * scrollSpeed or steps through a grid of sprite-sheet frames at framesPerSecond. Both modes use
 * the clock chosen by timerType. Awake records the rect size, so Update rewrites only the offset.
 */
using UnityEngine;

public class UITextureScroller : MonoBehaviour {

	public enum ScrollType{
		Continuous = 0,
		Discrete = 1,
	}
	
	public ScrollType scrollType = ScrollType.Continuous;
	public UITexture targetTexture;
	public RenderTimerType timerType;
	public Vector2 scrollSpeed;
	public float framesPerSecond;
	public int framesInTextureX;
	public int framesInTextureY;

	private float framePeriod;
	private float frameShiftX;
	private float frameShiftY;		
	private float lastFrameTime;
	private int totalFrames;
	private int currentFrame;

	private Vector2 startRectScaling;

	private float localDeltaTime
	{
		get
		{
			switch(timerType)
			{
				case RenderTimerType.UnityUpdate:
				return Time.deltaTime;
				
				case RenderTimerType.DaldaDexplay:
				return EvilTimer.gameplayTimer.deltaTime;
				
				case RenderTimerType.EvilInterface:
				return EvilTimer.interfaceTimer.deltaTime;
			}
			// Any other timer type yields 0, so continuous scrolling stands still.
			return 0f;
		}
	}

	private float localTime
	{
		get
		{
			switch(timerType)
			{
				case RenderTimerType.UnityUpdate:
				return Time.time;
				
				case RenderTimerType.DaldaDexplay:
				return EvilTimer.gameplayTimer.time;
				
				case RenderTimerType.EvilInterface:
				return EvilTimer.interfaceTimer.time;
			}
			return 0f;
		}
	}

	void Awake()
	{
		if (scrollType == ScrollType.Discrete)
		{
			totalFrames = framesInTextureX * framesInTextureY;
			// These values are computed only in Discrete mode; Continuous mode never reads them.
			framePeriod = 1f / framesPerSecond;
			
			if (framesInTextureX == 0)
			{
				frameShiftX = 0;
			}
			else
			{
				frameShiftX = 1f / framesInTextureX;
			}
			if (framesInTextureY == 0)
			{
				frameShiftY = 0;
			}
			else
			{
				frameShiftY = 1f / framesInTextureY;
			}
			
			lastFrameTime = localTime;
		}
		startRectScaling = targetTexture.uvRect.size;		
	}

	void Update () 
	{
		float x = targetTexture.uvRect.x;
		float y = targetTexture.uvRect.y;
		
		if (scrollType == ScrollType.Continuous)
		{
			float deltaTime = localDeltaTime;
			x += scrollSpeed.x * deltaTime;
			// The offset wraps into about -1..1; for example, an x of 1.02 becomes 0.02.
			if (x > 1f)
			{
				x -= 1f;
			}
			if (x < -1f)
			{
				x += 1f;
			}
			y += scrollSpeed.y * deltaTime;
			if (y > 1f)
			{
				y -= 1f;
			}
			if (y < -1f)
			{
				y += 1f;
			}
		}
		else
		{
			float time = localTime;
			// This advances at most one frame per Update, and the next period counts from this
			// frame's time.
			if (time > lastFrameTime + framePeriod)
			{
				currentFrame++;
				if (currentFrame >= totalFrames)
				{
					currentFrame = 0;
				}
				// Frames are laid out row by row. With 4x2 frames, frame 5 gives row 1, column 1,
				// so the offset is (0.25, 0.5).
				int newY = currentFrame / framesInTextureX;
				int newX = currentFrame - newY * framesInTextureX;
				x = newX * frameShiftX;
				y = newY * frameShiftY;				
				lastFrameTime = time;
			}
			
		}
		targetTexture.uvRect = new Rect(x, y, startRectScaling.x, startRectScaling.y);
	}
}
