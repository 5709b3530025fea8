/*
 * Pools floating health bars on a GUI panel, each following a character with a red bar for current
 * health and a yellow bar that trails it down after damage. create takes a bar from the static
 * free stack, or instantiates the "Gui/LifeBar" prefab, and subscribes it to the character's
 * damage and heal events. LateUpdate then moves the yellow bar, fades the bar in or out, counts
 * down an optional lifetime and places it at the character's screen position. closeGui starts a
 * fade-out and unsubscribes; when the fade ends, recycle deactivates the bar and returns it to the
 * pool, disabling the panel once no bar is in use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LifeBarGui : ProgressiveDepthGui {
    
    /// <summary>
    /// Depth counter shared by all bars; it is passed by ref to setProgressiveDepth each time a bar
    /// is handed out.
    /// </summary>
    private static int currentDepth = 0;

    private static Stack<LifeBarGui> freeLifeBarGuis = new Stack<LifeBarGui>();
    private static HashSet<LifeBarGui> usedLifeBarGuis = new HashSet<LifeBarGui>();
    /// <summary>
    /// Number of bars cacheLifeBarGuis creates ahead of time.
    /// </summary>
    private static int guisToCache = 16;

    protected override bool areAllGuisFree() {
        return LifeBarGui.usedLifeBarGuis.Count == 0;
    }

    private static LifeBarGui getFreeLifeBarGui() {
        LifeBarGui lifeBarGui;
        // With an empty pool a new bar is parented under LifeBarsPanel; otherwise a pooled bar is
        // reactivated.
        if (LifeBarGui.freeLifeBarGuis.Count == 0) {
            lifeBarGui = NGUITools.AddChild(GameOptions.Self.LifeBarsPanel, (GameObject) Resources.Load("Gui/LifeBar")).GetComponent<LifeBarGui>();
        } else {
            lifeBarGui = LifeBarGui.freeLifeBarGuis.Pop();
            lifeBarGui.gameObject.SetActive(true);
        }
        LifeBarGui.usedLifeBarGuis.Add(lifeBarGui);
        ProgressiveDepthGui.setProgressiveDepth(lifeBarGui, ref LifeBarGui.currentDepth);
        return lifeBarGui;
    }

    public static void cacheLifeBarGuis() {
        for (int i = 0; i < LifeBarGui.guisToCache; i++) {
            LifeBarGui breakableBarGui = NGUITools.AddChild(GameOptions.Self.LifeBarsPanel, (GameObject) Resources.Load("Gui/LifeBar")).GetComponent<LifeBarGui>();
            // Marked as used first so that recycle's Remove and Push leave it only in the free
            // stack.
            LifeBarGui.usedLifeBarGuis.Add(breakableBarGui);
            breakableBarGui.recycle();
        }
    }

    /// <summary>
    /// Resetting fadingOut lets closeGui act again once the bar is reused.
    /// </summary>
    private void recycle() {
        gameObject.SetActive(false);
        this.fadingOut = false;
        LifeBarGui.freeLifeBarGuis.Push(this);
        LifeBarGui.usedLifeBarGuis.Remove(this);
        if (LifeBarGui.usedLifeBarGuis.Count == 0) {
            GameGui.Self.lifeBarsPanel.enabled = false;
        }        
    }

    /// <summary>
    /// Destroys both pooled and active bars. The null checks skip objects Unity has already
    /// destroyed, and after the clears the next bar requested is instantiated anew.
    /// </summary>
    public static void clearAllLifeBarGuis() {
        foreach (LifeBarGui breakableBarGui in LifeBarGui.freeLifeBarGuis) {
            if (breakableBarGui != null) {
                UnityEngine.Object.DestroyImmediate(breakableBarGui.gameObject);
            }
        }
        LifeBarGui.freeLifeBarGuis.Clear();
        foreach (LifeBarGui breakableBarGui2 in LifeBarGui.usedLifeBarGuis) {
            if (breakableBarGui2 != null) {
                UnityEngine.Object.DestroyImmediate(breakableBarGui2.gameObject);
            }
        }
        LifeBarGui.usedLifeBarGuis.Clear();
    }	

	public	Transform	linkedTransform;
    public  UISprite    redBar;
    public  UISprite    yellowBar;

	private CharacterController		controller;
    [HideInInspector]
    public Transform position;
	/// <summary>
	/// Null means the bar has no time limit; otherwise it holds the seconds left, counted down in
	/// LateUpdate.
	/// </summary>
	private float? lifeTime;

    /// <summary>
    /// Gameplay time the current fade started: set by create for the fade-in and set again by
    /// closeGui for the fade-out.
    /// </summary>
    private float start;
    private bool fadingOut;


	private AutofitUIWidget autofitUtility;
	public Vector2 normalBarUiSize;
	public Vector2 smallBarUiSize;

	private void Awake(){
        base.Awake();
		this.autofitUtility = GetComponent<AutofitUIWidget>();

	}

	public static LifeBarGui create(CharacterController controller, Transform position, float? lifeTime, int initialDamage, bool smallBar){


        // recycle disables the panel when the last bar is freed, so it has to be enabled again
        // here.
        if (!GameGui.Self.lifeBarsPanel.enabled) {
            GameGui.Self.lifeBarsPanel.enabled = true;
        }
		LifeBarGui lifeBar = getFreeLifeBarGui();
		// The bar follows the character's flyingNumbers transform; the position argument only sets
		// where it first appears.
		lifeBar.linkedTransform = controller.characterPrefab.flyingNumbers;


		// Starts transparent and fades in during LateUpdate; with fadeSpeed 10 it is opaque after
		// 0.1 s of gameplay time.
		lifeBar.mainWidget.alpha = 0f;
		lifeBar.controller = controller;
		lifeBar.transform.position = position.position;
		lifeBar.position = position;
		lifeBar.lifeTime = lifeTime;
		if(smallBar){
			lifeBar.autofitUtility.size = new Vector2( lifeBar.smallBarUiSize.x , lifeBar.smallBarUiSize.y );
		}else{
			lifeBar.autofitUtility.size = new Vector2( lifeBar.normalBarUiSize.x , lifeBar.normalBarUiSize.y );
		}
		lifeBar.autofitUtility.updateSize();
		lifeBar.start = EvilTimer.gameplayTimer.time;


		// Both bars start at current health, then initialDamage lowers only the red bar. With
		// health 0.8, maximum 100 and initialDamage 20, red becomes 0.6 while yellow stays at 0.8
		// and trails down.
		lifeBar.redBar.fillAmount = controller.healthPercentage;
		lifeBar.yellowBar.fillAmount = controller.healthPercentage;


		// These handlers are removed in closeGui; a reused bar subscribes again on each create.
		controller.damageReceiver.onDamageBlink 	+= lifeBar.onDamage;
		controller.damageReceiver.onHealingBlink 	+= lifeBar.onHeal;
		lifeBar.onDamage(initialDamage,null);
		return lifeBar;
	}

    public float barChaseSpeed = 0.15f;
    public float barShockTimeAfterHit = 0.25f;
    
    private bool	barsAreAligned = true;
    private float barCurrentShockTime;
    /// <summary>
    /// The chase speed multiplier ramps from 0 to maxSpeedUp over fullAccelerationTime seconds.
    /// </summary>
    public float maxSpeedUp = 3f;
    public float fullAccelerationTime = 2f;
    private float currentSpeedUp;

    public float fadeSpeed = 10f;

    /// <summary>
    /// An empty red bar makes the next LateUpdate call closeGui.
    /// </summary>
    public void setBarEmpty()
	{
        redBar.fillAmount = 0f;
        if (barsAreAligned)
        {
            barCurrentShockTime = barShockTimeAfterHit;
        }
	}

	private void onHeal(int heal, CharacterController trueDealer){

        // A heal raises the red bar by the healed share of maximum health. Hits that heal send
        // a negative amount and eating a positive one, so only its size is used.
        redBar.fillAmount += Mathf.Abs(heal) / (float)controller.maxHealthPoints;

        // The yellow bar rises by the same share, so any trailing gap is kept.
        yellowBar.fillAmount += Mathf.Abs(heal) / (float)controller.maxHealthPoints;
	}


	private void onDamage(int damage, CharacterController trueDealer){

        // Damage is taken as a share of maximum health: 25 of 200 lowers red by 0.125. The shock
        // pause restarts only when the bars were aligned, so further hits during a chase do not
        // delay the yellow bar again.
        redBar.fillAmount -= (float)damage / (float)controller.maxHealthPoints;

        if (barsAreAligned)
        {
            barCurrentShockTime = barShockTimeAfterHit;
        }
	}


	public void closeGui()
	{
        // Repeated calls during a fade would otherwise restart the fade timer.
        if (this.fadingOut) {

            return;
        }
        this.fadingOut = true;
        start = EvilTimer.gameplayTimer.time;

        if (controller != null) {
            controller.damageReceiver.onDamageBlink -= onDamage;
            controller.damageReceiver.onHealingBlink -= onHeal;
        }

	}

	/// <summary>
	/// Only bars with a time limit are extended, by 20 s by default; a bar without a limit stays
	/// without one.
	/// </summary>
	public void refresh(float time = 20f){
		if( lifeTime != null)
		{
            lifeTime = lifeTime + time;
		}
	}

    private void LateUpdate()
    {

        
      
            // Yellow never stays below red: after a heal, or once it catches up, it snaps to red
            // and the speed-up resets.
            if (yellowBar.fillAmount <= redBar.fillAmount)
            {
                yellowBar.fillAmount = redBar.fillAmount;
                barsAreAligned = true;
                currentSpeedUp = 0f;
            }
            else
            {
                barsAreAligned = false;
                // After a hit, yellow holds still for barShockTimeAfterHit seconds before chasing.
                if (barCurrentShockTime > 0f)
                {
                    this.barCurrentShockTime -= EvilTimer.gameplayTimer.deltaTime;
                }
                else
                {
                    // With maxSpeedUp 3 and fullAccelerationTime 2 the multiplier grows by 1.5 per
                    // second and caps at 3 after 2 s; yellow then falls 0.15 × 3 = 0.45 of the bar
                    // per second.
                    currentSpeedUp = Mathf.Min(currentSpeedUp + maxSpeedUp * EvilTimer.gameplayTimer.deltaTime / fullAccelerationTime, maxSpeedUp);
                    yellowBar.fillAmount -= EvilTimer.gameplayTimer.deltaTime * barChaseSpeed * currentSpeedUp;
                }
            }
       

        // Fade progress runs from 0 to 1 as elapsed time since start times fadeSpeed, clamped.
        float newAlpha = Mathf.Clamp01((EvilTimer.gameplayTimer.time - start) * fadeSpeed);
        if (this.fadingOut) {
            this.mainWidget.alpha = 1f - newAlpha;
            if (newAlpha >= 1f) {
                // Returning keeps an inactive, pooled bar from being closed or moved again.
                this.recycle();
                return;
            }
        } else {
            this.mainWidget.alpha = newAlpha;
        }

		// When the lifetime runs out, closeGui only starts the fade; the bar keeps following until
		// the fade completes.
		if(lifeTime != null )
		{
            lifeTime = lifeTime - EvilTimer.gameplayTimer.deltaTime;
			if(lifeTime.Value <= 0f)
			{
				closeGui();
			}
		}

        // A bar also closes when red is empty, when the character is not visible, or when the
        // followed transform is gone.
        if (redBar.fillAmount <= 0f || !(controller.visible) || linkedTransform == null) {
            closeGui();
            return;
		}


		//the point in the screen
		Vector3 pos = CameraController.Self.camera.WorldToViewportPoint(linkedTransform.position);
		
		// Viewport coordinates run from 0 to 1, so subtracting 0.5 and scaling by the GUI camera's
		// pixel size gives an offset from the screen centre; x 0.75 on a 1920-pixel camera gives
		// 480.
		Camera t = GameOptions.Self.GuiRootCamera;

        //set position in gui
        transform.localPosition = new Vector3(t.pixelWidth * (pos.x - 0.5f), t.pixelHeight * (pos.y - 0.5f));

    }

}
