/*
 * Drives the name-entry screen. open wires the keyboard and confirm panels together, loads the
 * unit's current name and adapts the screen to mouse or controller input. The panels then call
 * addTextPart, clearName and confirmName, and confirmName writes the name back to the unit and
 * closes the screen. open must come first, since it sets the owner player that the other methods
 * read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NameReaderGui : MonoBehaviour
{
	public delegate void Callback();

	private Callback exitCallback;

	public NameReaderPanel keyboardPanel;

	public NameReaderConfirmPanel confirmPanel;

	public NameReaderDisplay nameDisplay;

	public UILabel title;

	public UILabel okLabel;

	public UILabel resetLabel;

	public UILabel delLabel;

	[NonSerialized]
	[HideInInspector]
	public string moveSrcContainer;

	[HideInInspector]
	public int moveSrcSlot;

	private PlayerController ownerPlayerController;

    private bool reEnableCursor;
    private bool originalNameIsUp;
    private bool isNameEmpty;

    public List<Collider> buttonColliders = new List<Collider>();

	/// <summary>
	/// Collects the colliders of every direct child of both panels except the marker, so
	/// toggleButtons can switch mouse clicks off while a controller is in use.
	/// </summary>
	private void Awake()
	{
		foreach (Transform onlyDirectChild in UtilityMethods.getOnlyDirectChildren(keyboardPanel.gameObject.transform, false))
		{
			if (onlyDirectChild.name != "MARKER")
			{
				buttonColliders.Add(onlyDirectChild.gameObject.GetComponent<Collider>());
			}
		}
		foreach (Transform onlyDirectChild2 in UtilityMethods.getOnlyDirectChildren(confirmPanel.gameObject.transform, false))
		{
			if (onlyDirectChild2.name != "MARKER")
			{
				buttonColliders.Add(onlyDirectChild2.gameObject.GetComponent<Collider>());
			}
		}
	}


    public void open(PlayerController _ownerPlayerController, int playerNumber, Callback callback)
    {
        // Remembered so that confirmName shows the cursor again only if it was visible before the
        // screen opened.
        reEnableCursor = Cursor.visible;
        exitCallback = callback;
        ownerPlayerController = _ownerPlayerController;
        title.text = CatalogManager.Self["CHOOSE_YOUR_NAME"] + " " + (playerNumber + 1) + "?";
        okLabel.text = CatalogManager.Self["OK"];
        resetLabel.text = CatalogManager.Self["RESET"];
        delLabel.text = CatalogManager.Self["DEL"];
        gameObject.SetActive(true);
        init();
        nameDisplay.init();
        updateSelection();
        if (ownerPlayerController.isUsingKeyboard)
        {
            keyboardPanel.disableMarker();
        }
        else
        {
            if (Cursor.visible)
            {
                MouseManager.Self.HideCursor();
            }
            toggleButtons(false);
            keyboardPanel.enableMarker();
        }

        // The current name is shown first, and the saved key code is assigned afterwards because
        // addTextPart may clear it; originalNameIsUp then makes the next typed part replace this
        // name.
        string defaultName = PlayerController.getTruncatedPlayerName(_ownerPlayerController.connector.gameUnit.rpgUnit.objectStats[1][19].asString);
        addTextPart(defaultName);
        NameReaderPanel.nameKeyboardCode = TorletraProfileSavegame.getSavedCharacterNameKeyCode(_ownerPlayerController.connector.gameUnit.gameUnitName);
        originalNameIsUp = true;
    }

	private void init()
	{
		keyboardPanel.init(this, ownerPlayerController);
		// Leaving the keyboard's bottom edge moves the marker to the confirm row, mapping keyboard
		// columns 0-1, 2 and 3-4 to confirm columns 0, 1 and 2; for example, column 3 lands on
		// confirm column 2.
		keyboardPanel.outOfBoundsBottom = delegate
		{
			int x = 0;
			switch (keyboardPanel.getMarkerPosition()[0])
			{
			case 0:
			case 1:
				x = 0;
				break;
			case 2:
				x = 1;
				break;
			case 3:
			case 4:
				x = 2;
				break;
			}
			keyboardPanel.disableMarker();
			confirmPanel.enableMarker(x, 0);
		};
		confirmPanel.init(this, ownerPlayerController);
		// The reverse mapping puts the marker on keyboard row 6, so confirm column 1 returns to
		// keyboard column 2.
		confirmPanel.outOfBoundsTop = delegate
		{
			int x = 0;
			switch (confirmPanel.getMarkerPosition()[0])
			{
			case 0:
				x = 0;
				break;
			case 1:
				x = 2;
				break;
			case 2:
				x = 4;
				break;
			}
			confirmPanel.disableMarker();
			keyboardPanel.enableMarker(x, 6);
		};
	}

	public void updateSelection()
	{
		keyboardPanel.updateSelection();
		confirmPanel.updateSelection();
	}

	private void OnDestroy()
	{
	}

    public bool addTextPart(string text)
    {
        // While the saved or default name is shown, the first added part replaces it and its key
        // code rather than appending to them.
        if (originalNameIsUp)
        {
            clearName(false);
            NameReaderPanel.nameKeyboardCode = string.Empty;
        }
        originalNameIsUp = false;
        isNameEmpty = false;
        return nameDisplay.addText(text);
    }

    public void confirmName(string sequenceToSave)
    {
        // isNameEmpty is set only by clearName without reset, so confirming right after a clear
        // flashes an error instead of saving.
        if (isNameEmpty)
        {
            nameDisplay.flashError();
            return;
        }

        string confirmedName = nameDisplay.getCharName();
        // The key sequence is saved under the unit name, so the next open can restore it together
        // with the name.
        TorletraProfileSavegame.setSavedCharacterNameKeys(ownerPlayerController.connector.gameUnit.gameUnitName, sequenceToSave);
        ownerPlayerController.connector.gameUnit.rpgUnit.objectStats[1][19].asString = confirmedName;
        ownerPlayerController.connector.gameUnit.rpgUnit.calculateStats();
        closeInterface();
        if (reEnableCursor && MouseManager.Self != null)
        {
            MouseManager.Self.ShowCursor();
        }
        if (exitCallback != null)
        {
            exitCallback();
        }
    }

    public void closeInterface()
    {
        // Returns both panels to their opening state before hiding: marker on the keyboard at 0,0
        // and buttons enabled.
        nameDisplay.clear();
        confirmPanel.disableMarker();
        keyboardPanel.enableMarker();
        keyboardPanel.setSelection(0, 0);
        toggleButtons(true);
        gameObject.SetActive(false);
    }

	public void clearName(bool reset = false)
	{
		nameDisplay.clear();
        if (reset)
        {
            // Reset shows the catalog entry for the unit name and flags it as original, so the
            // next typed part replaces it.
            string defaultName = CatalogManager.Self[ownerPlayerController.connector.gameUnit.gameUnitName];
            addTextPart(defaultName);
            originalNameIsUp = true;
        }
        else
        {
            isNameEmpty = true;
        }
	}

	public void toggleButtons(bool enable)
	{
		foreach (Collider buttonCollider in buttonColliders)
		{
			buttonCollider.enabled = enable;
		}
	}
}
