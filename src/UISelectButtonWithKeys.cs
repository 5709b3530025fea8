/*
 * Drives keyboard and gamepad navigation over a grid of child buttons laid out row by row in
 * columns, where button index = x + y * columns. Update reads each listening player's menu axes on
 * rising edges past a threshold and calls the matching move method. On Confirm it sends
 * "OnPressed" to the current button. Move methods let optional callbacks rewrite the target, then
 * call select. select reports off-grid targets to out-of-bound callbacks; otherwise it moves the
 * highlight by hiding the old button's "SELECTOR" child and showing the new one. A probe added to
 * every button routes clicks and OnPressed back into select.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;

public class UISelectButtonWithKeys : MonoBehaviour 
{
	/// <summary>
	/// Callbacks receive the proposed target by reference and may overwrite it before select runs.
	/// </summary>
	public delegate void OnCursorMovement(ref int newPosX, ref int newPosY);
    public OnCursorMovement onCursorMoveRight;
    public OnCursorMovement onCursorMoveLeft;
    public OnCursorMovement onCursorMoveUp;
    public OnCursorMovement onCursorMoveDown;

    public int startX;
    public int startY;

    public bool mouseAllowed;

    public bool useKeyDown;

	/// <summary>
	/// When set, changing the selection presses the new button at once, and Confirm itself presses
	/// nothing.
	/// </summary>
	public bool pressuButtonOnSelectionChange;

	public delegate void OnOutOfBound(UISelectButtonWithKeys selector);

	private UIButton[] buttons;
	/// <summary>
	/// True only for a frame in which a move method ran, since Update clears it before reading
	/// input.
	/// </summary>
	[HideInInspector]
	public bool selectionChanged;

	public OnOutOfBound outOfBoundLeft;
	public OnOutOfBound outOfBoundRight;
	public OnOutOfBound outOfBoundTop;
	public OnOutOfBound outOfBoundBottom;

	/// <summary>
	/// Interface time of Start or of the last out-of-bound report; select plays no blip for 0.1
	/// seconds after it.
	/// </summary>
	private float startTime;

	/// <summary>
	/// Players whose input is read; if still null, init fills it with the system player plus every
	/// playing player.
	/// </summary>
	public List<Player> allInputs;

    public int columns = 1;

    /// <summary>
    /// -1 means nothing has been selected yet; enable and disable test for it before touching a
    /// highlight.
    /// </summary>
    private int selectedX = -1;
    private int selectedY = -1;

	/// <summary>
	/// Debounce flag: move methods only move while it is false and set it afterwards, and Update
	/// clears it on a player's input-free frame.
	/// </summary>
	private bool pression;
	/// <summary>
	/// While set, Update reads no input, and each probe turns off its button once it sees the flag.
	/// </summary>
	[HideInInspector]
	public bool menuStateIsChanging;

	/// <summary>
	/// The axis must cross this value between the previous and current frame, so holding the stick
	/// moves one step only.
	/// </summary>
	private float controllerInputAxisThreshold = 0.3f;

	private bool mouseWasEnabled;

	public bool isActive = true;

    public UIButton[] getButtons()
    {
        return buttons;
    }

    public void setOwner(GamePlayManager.PlayerEntity ownerPlayerEntity = null)
    {
        if (ownerPlayerEntity != null)
        {
            allInputs = new List<Player>() { ownerPlayerEntity.playerRewiredInput };
            mouseAllowed = ownerPlayerEntity.playerRewiredInput.controllers.hasMouse;
        }
    }

	/// <summary>
	/// Flat index; before any selection it is -1 - columns, for example -3 with 2 columns.
	/// </summary>
	public int selectedI
    {
        get { return selectedX + selectedY*columns; }
    }

    public UIButton selectedButton
    {
        get { return buttons[selectedI]; }
    }

    void Start()
    {

        startTime = EvilTimer.interfaceTimer.time;
        // startTime is recorded just before init, so the 0.1-second sound gate in select keeps the
        // initial selection silent.
        if(buttons == null)
        {
            init();
        }
    }

    public void restart()
    {
        buttons = null;
        Start();
    }

    public void init()
    {
		// Built only when nothing was assigned, so calling setOwner before init limits input to
		// that one player.
		if(allInputs == null)
		{
			allInputs = new List<Player>(){ReInput.players.SystemPlayer};
			if(ReInput.players.SystemPlayer.controllers.hasMouse)
			{
				mouseAllowed = true;
			}
			if(GamePlayManager.Self != null && GamePlayManager.Self.activeGamePlayers.Count > 0)
			{
				foreach(var item in GamePlayManager.Self.playingPlayers)
				{
					allInputs.Add(item.playerRewiredInput);
                    if (!mouseAllowed && item.playerRewiredInput.controllers.hasMouse)
                    {
                        mouseAllowed = true;
                    }
				}
			}
		}

		// On a rebuild, hides every old highlight before the child list is collected again.
		if(buttons != null)
		{
			foreach(UIButton button in buttons)
			{
				UnityEngine.Transform selector = button.transform.Find ("SELECTOR");
				selector.GetComponent<UIWidget>().enabled = false;
				foreach(UnityEngine.Transform t in selector)
				{
					t.gameObject.SetActive(false);
				}
			}
		}


        // Collects active buttons in hierarchy order, which defines the grid order.
        buttons = GetComponentsInChildren<UIButton>();

        foreach (UIButton item in buttons)
        {
            UISelectButtonWithKeysProbe p = item.GetComponent<UISelectButtonWithKeysProbe>();
            if (p == null)
            {
                // Each button gets a probe pointing back here, so its clicks and OnPressed
                // messages return to select.
                p = item.gameObject.AddComponent<UISelectButtonWithKeysProbe>();
            }
            p.masterSelector = this;

            // Every button must have a child named SELECTOR; all highlights start hidden.
            UnityEngine.Transform selector = item.transform.Find("SELECTOR");
            selector.GetComponent<UIWidget>().enabled = false;
            foreach (UnityEngine.Transform t in selector)
            {
                t.gameObject.SetActive(false);
            }
        }

        if (isActive)
        {
            select(startX, startY, false, true);
        }

		// Leaves pression set, so a move arriving before Update has seen an input-free frame is
		// ignored.
		for (int i = 0; i < 4; i++) 
		{
			pression = true;
		}
				
	}

    void Update()
    {
		if(!isActive)
		{
			return;
		}
		
        // Cleared before the console and menu-state checks, so it also reads false on blocked
        // frames.
        selectionChanged = false;

		if(EvilConsole.opened || menuStateIsChanging)
		{
			return;
		}
		
		// The first player with an action ends the frame through return, so later players in the
		// list are not read that frame.
		foreach(Player player in allInputs)
		{
			if(buttons.Length > 0)
			{

				Vector2 input = player.GetAxis2D("Menu Horizontal", "Menu Vertical");
				Vector2 inputPrev = player.GetAxis2DPrev("Menu Horizontal", "Menu Vertical");

                // useKeyDown picks whether Confirm fires on press or on release.
                if ((!useKeyDown && player.GetButtonUp("Confirm")) || (useKeyDown && player.GetButtonDown("Confirm")))
                {
                    if (!pressuButtonOnSelectionChange)
                    {
                        buttons[selectedX + selectedY * columns].SendMessage("OnPressed");
                    }
                    return;
                }

				// A positive vertical axis calls moveCursorDown, which lowers the row index toward
				// row 0; going past row 0 reaches outOfBoundTop.
				if(input.y >= controllerInputAxisThreshold && inputPrev.y < controllerInputAxisThreshold)
				{
					moveCursorDown();
					return;
				}
				else if(input.y <= -controllerInputAxisThreshold && inputPrev.y > -controllerInputAxisThreshold)
				{
					moveCursorUp();
					return;
				}
				else if(input.x >= controllerInputAxisThreshold && inputPrev.x < controllerInputAxisThreshold)
				{
					moveCursorRight();
					return;
				}
				else if(input.x <= -controllerInputAxisThreshold && inputPrev.x > -controllerInputAxisThreshold)
				{
					moveCursorLeft();
					return;
				}
				else
				{
					pression = false;
				}
			}

		}
	}

	/// <summary>
	/// Each of the four move methods marks selectionChanged even when pression swallowed the move.
	/// </summary>
	public void moveCursorRight()
	{
		if(!pression)
		{
			int newPosX = selectedX + 1;
			int newPosY = selectedY;
			if(onCursorMoveRight != null)
			{
				onCursorMoveRight(ref newPosX, ref newPosY);
			}
			select(newPosX, newPosY);
		}

		pression = true;
		selectionChanged = true;
	}

	public void moveCursorLeft()
	{
		if(!pression)
		{
			int newPosX = selectedX - 1;
			int newPosY = selectedY;
            if (onCursorMoveLeft != null)
            {
                onCursorMoveLeft(ref newPosX, ref newPosY);
            }
			select(newPosX, newPosY);
		}

		pression = true;
		selectionChanged = true;
	}

	public void moveCursorUp()
	{
		if(!pression)
		{
			int newPosX = selectedX;
			int newPosY = selectedY+1;
            if (onCursorMoveUp != null)
            {
                onCursorMoveUp(ref newPosX, ref newPosY);
            }
            select(newPosX, newPosY);
		}

		pression = true;
		selectionChanged = true;
	}

	public void moveCursorDown()
	{
		if(!pression)
		{
			int newPosX = selectedX;
			int newPosY = selectedY-1;
            if (onCursorMoveDown != null)
            {
                onCursorMoveDown(ref newPosX, ref newPosY);
            }
            select(newPosX, newPosY);
		}

		pression = true;
		selectionChanged = true;
	}

	public void reEnableMouse()
	{
		if(mouseWasEnabled)
		{
			mouseAllowed = true;
		}
	}

	/// <summary>
	/// Returns whether the selector was active before the call, and builds buttons first if needed
	/// so the highlight can be hidden.
	/// </summary>
	public bool disableSelector(bool disableMouse = false, bool keepSelectorActive = false)
    {
		bool changeHappened = isActive;

        if(buttons == null)
        {
            restart();
        }

		// Saved even when disableMouse is false, so enabling restores whatever was allowed at
		// disable time.
		mouseWasEnabled = mouseAllowed;
		if(disableMouse)
		{
			mouseAllowed = false;
		}

        if (!keepSelectorActive && buttons.Length > 0 && selectedX >= 0 && selectedY >= 0)
        {
            UnityEngine.Transform selector = buttons[selectedX + selectedY * columns].transform.Find("SELECTOR");
            selector.GetComponent<UIWidget>().enabled = false;
            foreach(UnityEngine.Transform t in selector)
            {
                t.gameObject.SetActive(false);
            }
        }

		isActive = false;

		return changeHappened;
    }

	public void enableSelector(bool resetPosition = false)
	{
		
		// Does nothing until init has built the button list.
		if(buttons == null)
		{
			return;
		}
		
		enableCore();
		
		// Resumes at the last position unless a reset is asked for or nothing was ever selected.
		// force makes select treat the target as changed, so with pressuButtonOnSelectionChange
		// the button is pressed again, with sound off.
		if(resetPosition || selectedX < 0 || selectedY < 0)
		{
			select(startX, startY, true, false);
		}
		else
		{
			select(selectedX, selectedY, true, false);
		}
    }

	public void enableSelector(int positionX, int positionY)
	{
		if(buttons == null)
		{
			return;
		}

		enableCore();

        select(positionX, positionY, true, false);
	}

	public void enableSelector(GameObject activeButton)
	{
		if(buttons == null)
		{
			return;
		}

		enableCore();

		for(int i = 0; i< buttons.Length; ++i)
		{
			if(activeButton == buttons[i].gameObject)
			{
				// Converts the flat index back to the grid: i = 5 with 2 columns gives y = 2 and x
				// = 1. A button not in the list falls back to the start position.
				int y = (int)((float)i/(float)columns);
				int x = i - (y* columns);
				select(x, y, true, false);
				return;
			}
		}
		
		select(startX, startY, true, false);
	}

	public void enableCore()
	{
		reEnableMouse();

		// Hides the current highlight; the select call that follows every enableCore shows it
		// again.
		if(buttons.Length>0 && selectedX >= 0 && selectedY >= 0)
		{
			UnityEngine.Transform selector = buttons[selectedX + selectedY * columns].transform.Find("SELECTOR");
			selector.GetComponent<UIWidget>().enabled = false;
			foreach(UnityEngine.Transform t in selector)
			{
				t.gameObject.SetActive(false);
			}
		}

		isActive = true;
	}

    /// <summary>
    /// Silent re-selection used by the probe; an object not in the list changes nothing.
    /// </summary>
    public void select(GameObject obj)
    {
        if (buttons.Length == 0)
        {
            return;
        }

        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].gameObject == obj)
            {
                int x = i % columns;
                int y = (i - x) / columns;
                select(x, y, false, false);
            }
        }
    }

    public void select(int x, int y, bool force = false, bool allowSound = true)
    {
        if (buttons == null)
        {
            init();
        }

        if (buttons.Length == 0)
        {
            return;
        }

        // Bounds are tested left, right, top, then bottom. An off-grid target keeps the current
        // selection, and only a registered callback gets a blip and restarts the sound gate.
        if(x < 0)
        {
			if(outOfBoundLeft != null)
			{
				EvilAudioManager.Self.PlaySFX("GLOBAL", "blip", EvilAudioManager.LoopType.NoLoop);
				outOfBoundLeft(this);
				startTime = (EvilTimer.interfaceTimer.time);
			}
			return;
		}

		if(x >= columns)
		{
			if(outOfBoundRight != null)
			{
				EvilAudioManager.Self.PlaySFX("GLOBAL", "blip", EvilAudioManager.LoopType.NoLoop);
				outOfBoundRight(this);
				startTime = (EvilTimer.interfaceTimer.time);
			}
			return;
		}

        if(y < 0)
        {
			if(outOfBoundTop != null)
			{
				EvilAudioManager.Self.PlaySFX("GLOBAL", "blip", EvilAudioManager.LoopType.NoLoop);
				outOfBoundTop(this);
				startTime = (EvilTimer.interfaceTimer.time);
			}
			return;
		}

		// Bottom is judged on the flat index, so a gap in a partial last row also counts: with 5
		// buttons in 2 columns, (1, 2) gives 5 and is out of bound.
		if(x + y * columns >= buttons.Length)
		{
			if(outOfBoundBottom != null)
			{
				EvilAudioManager.Self.PlaySFX("GLOBAL", "blip", EvilAudioManager.LoopType.NoLoop);
				outOfBoundBottom(this);
				startTime = (EvilTimer.interfaceTimer.time);
			}
			return;
		}

       

        // Clamped so the first call, with both coordinates at -1, hides button 0's highlight
        // instead of indexing out of range.
        UnityEngine.Transform selector = buttons[Mathf.Clamp(selectedX + selectedY * columns, 0, buttons.Length-1)].transform.Find("SELECTOR");
        if (selector != null)
        {
            selector.GetComponent<UIWidget>().enabled = false;
            foreach (UnityEngine.Transform t in selector)
            {
                t.gameObject.SetActive(false);
            }
        }

        if (force || selectedX != x || selectedY != y)
        {
            if (pressuButtonOnSelectionChange)
            {
                // The position is stored before OnPressed is sent because the probe answers by
                // calling select for the same button, which then sees no change and does not press
                // again.
                selectedX = x;
                selectedY = y;
                // Blips only when sound is allowed, the selector is active, and more than 0.1
                // seconds of interface time has passed since startTime.
                if (allowSound && isActive && EvilTimer.interfaceTimer.time - startTime > 0.1f)
                {
                    EvilAudioManager.Self.PlaySFX("GLOBAL", "blip", EvilAudioManager.LoopType.NoLoop);
                }
                buttons[x + y * columns].SendMessage("OnPressed");
            }
            else
            {
                if (allowSound && isActive && EvilTimer.interfaceTimer.time - startTime > 0.1f)
                {
                    EvilAudioManager.Self.PlaySFX("GLOBAL", "blip", EvilAudioManager.LoopType.NoLoop);
                }
            }
        }

        selectedX = x;
        selectedY = y;

        selector = buttons[selectedX + selectedY * columns].transform.Find("SELECTOR");
        if (selector != null)
        {
            selector.GetComponent<UIWidget>().enabled = true;
            foreach (UnityEngine.Transform t in selector)
            {
                t.gameObject.SetActive(true);
            }
        }
    }
}
