/*
 * Animates a button-press prompt from a sprite sheet of 4 columns by 2 rows and keeps it over a
 * player's on-screen position. pressButton switches to the pressed row at frame 0 and raises a
 * flag. The next Update turns that flag into a randomly rotated flash and starts its timer. Update
 * also advances the frame every frameTime seconds of gameplay time. Row 0 comes back once the
 * flash expires or the frames wrap, and every frame the prompt is re-projected onto the player.
 */
using UnityEngine;

public class PressButtonGui : MonoBehaviour {

	public void pressButton() 
	{
        this.showFlash = true;
        // Skipped when already on the first pressed frame, so repeated presses do not keep
        // resetting lastFrame and stalling the animation.
        if (this.row != 1 || this.frame != 0)
		{
            this.row = 1;
            this.frame = 0;
            this.setFrame();
		}
	}

    private int row = 0;
	public float frameTime;
    public GameObject flash;
    private float lastFrame = 0.0f;
    private int columns = 4;
    private float width = 1.0f / 4;
    private float height = 0.5f;
    private int frame = 0;
    public PlayerController player;
    private bool showFlash = false;
    public float flashLifeTime;
    public float pressedLifeTime;
    private UITexture texture;
    private float flashTimer;

    void Start()
	{
        this.row = 0;
        this.texture = GetComponent<UITexture>();
	}

    private void OnEnable()
    {
        this.refreshButtonPosition();
    }

    void Update () {
        if (showFlash)
        {
            // The flash lifetime is measured from the frame the flash is first shown, not from the
            // press call.
            this.flashTimer = EvilTimer.gameplayTimer.time;
            this.flash.transform.localRotation = Quaternion.Euler(0, 0, Random.Range(-45, 45));
            flash.SetActive(true);
            showFlash = false;
        }
        else
        {
            if (EvilTimer.gameplayTimer.time - this.flashTimer > this.flashLifeTime)
            {
                flash.SetActive(false);
            }
            // Returns to the idle row after the same flash lifetime, so the pressed row lasts no
            // longer than the flash unless the frame wrap resets it earlier.
            if (EvilTimer.gameplayTimer.time - this.flashTimer > this.flashLifeTime)
            {
                this.row = 0;
            }
        }
        this.refreshButtonPosition();
        if (EvilTimer.gameplayTimer.time - this.lastFrame > this.frameTime)
        {
            // With 4 columns, frame 3 would become 4, which is not below 4, so it wraps to frame 0
            // and the idle row.
            if (this.frame + 1 < this.columns)
            {
                this.frame++;
            }
            else
            {
                this.frame = 0;
                this.row = 0;
            }
            this.setFrame();
        }
    }

    private void setFrame() {
        // Fetched lazily because pressButton can call setFrame before Start has cached the
        // texture.
        if (!this.texture)
        {
            this.texture = GetComponent<UITexture>();
        }
        // Row 0 maps to the upper half (y 0.5) and row 1 to the lower half (y 0). For example,
        // frame 2 on row 1 gives the rect (0.5, 0, 0.25, 0.5).
        this.texture.uvRect = new Rect((1.0f / (this.columns)) * this.frame, 0.5f * (1 - this.row), this.width, this.height);
        // Restarts the frame timer, so every setFrame call delays the next automatic frame step by
        // a full frameTime.
        this.lastFrame = EvilTimer.gameplayTimer.time;
    }

    public void refreshButtonPosition()
    {
        if (this.player != null) 
        {
            // Converts the player's flyingNumbers anchor from the gameplay camera's viewport into
            // the GUI camera's world space. Local x and y are then rounded to whole units and z is
            // forced to 0.
            Vector3 point = CameraController.Self.camera.WorldToViewportPoint(this.player.characterPrefab.flyingNumbers.position);
            transform.position = GameOptions.Self.GuiRootCamera.ViewportToWorldPoint(point);
            Vector3 v = this.transform.localPosition;
            v.x = Mathf.RoundToInt(v.x);
            v.y = Mathf.RoundToInt(v.y);
            v.z = 0;
            this.transform.localPosition = v;
        }
    }


}
