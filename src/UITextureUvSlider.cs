/*
 * Animates a sprite-sheet texture by sliding its UV rect one frame at a time. Update advances the
 * frame whenever more than frameTime has passed on the gameplay or interface timer. setFrame moves
 * the UV rect and restarts that timing. Enabling with playOnEnable, or activation from the object
 * pool, restarts the animation at frame 0.
 */
using UnityEngine;

public class UITextureUvSlider : MonoBehaviour
{
	public bool isOnInterfaceTime;

	public bool isVertical;

	public bool reverseScrollDirection;

	public bool playOnEnable;

	public int numberOfFrames;

	private float lastFrame;

	public float frameTime;

	private int frame;

	public bool manuallySlided;

	public bool oneShotSlide;

	private UITexture texture;

	private void Start()
	{
		PooledObjectControllerBehaviour component = GetComponent<PooledObjectControllerBehaviour>();
		if (component == null)
		{
			return;
		}
		component.onActivation += new PooledObjectControllerBehaviour.ObjectActivated(onObjectActivated);
	}

	private void OnEnable()
	{
		if (playOnEnable)
		{
			frame = 0;
			setFrame(frame);
		}
	}

	private void onObjectActivated(PooledObjectControllerBehaviour myself)
	{
		frame = 0;
		setFrame(frame);
	}

	private void Update()
	{
		// Gameplay-timed animations freeze while the game is paused; manuallySlided stops
		// automatic stepping entirely, leaving frame changes to setFrame.
		if (GamePlayManager.gamePaused && !isOnInterfaceTime || manuallySlided)
		{
			return;
		}
		float num = 0f;
		num = ((!isOnInterfaceTime) ? EvilTimer.gameplayTimer.time : EvilTimer.interfaceTimer.time);
		if (!(num - lastFrame > frameTime))
		{
			return;
		}

		// At the last frame the animation wraps to 0. A one-shot stays on the last frame instead,
		// and deactivates the object when playOnEnable is set. setFrame still runs, so the timing
		// restarts.
		if (frame + 1 >= numberOfFrames)
		{
			if (!oneShotSlide)
			{
				frame = 0;
			}
			else if (playOnEnable)
			{
				base.gameObject.SetActive(false);
			}
		}
		else
		{
			frame++;
		}
		setFrame(frame);
	}

	public void setFrame(int switchToFrame)
	{
		getTexture();
		if (reverseScrollDirection)
		{
			// Offsets are the frame number times the rect's own height or width; for example,
			// height 0.25 and frame 2 put y at 0.5, or at -0.5 when reversed.
			switchToFrame = -switchToFrame;
		}
		if (isVertical)
		{
			texture.uvRect = new Rect(0f, (float)switchToFrame * texture.uvRect.height, 1f, texture.uvRect.height);
		}
		else
		{
			texture.uvRect = new Rect((float)switchToFrame * texture.uvRect.width, 0f, texture.uvRect.width, 1f);
		}
		if (isOnInterfaceTime)
		{
			lastFrame = EvilTimer.interfaceTimer.time;
		}
		else
		{
			lastFrame = EvilTimer.gameplayTimer.time;
		}
	}

	private void getTexture()
	{
		if (texture == null)
		{
			texture = GetComponent<UITexture>();
		}
	}
}
