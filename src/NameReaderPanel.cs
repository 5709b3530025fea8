/*
 * A grid of selectable slots that builds a name from key labels. Start finds the child named by
 * each slot index, and updateSelection moves the marker onto the selected slot. Update moves the
 * selection from controller axes, or reports the hovered label for mouse input. Confirming a label
 * passes its text to NameReaderGui and appends the label's name to the shared static
 * nameKeyboardCode. A selection that leaves the grid is handed to the outOfBounds delegates, which
 * NameReaderGui uses to move the marker to the other panel. init must run before Update or
 * updateSelection, because both read the owner player.
 */
using UnityEngine;

public class NameReaderPanel : MonoBehaviour
{
	public delegate void OnDeselected();
	public delegate void OnOutOfBounds();
	public delegate void OnSelected(UILabel text);

	/// <summary>
	/// Catalog keys indexed by the numbers stored in nameKeyboardCode; setupKeyboardLabels gives
	/// label i the catalog entry for key i.
	/// </summary>
	public static string[] keyboardTable = new string[35]
	{
		"KEY_FUR", "KEY_BOF", "KEY_PU", "KEY_RUF", "KEY_ART",
		"KEY_PPE", "KEY_SGNO", "KEY_GAN", "KEY_SVO", "KEY_GIAN",
		"KEY_SGOP", "KEY_GNO", "KEY_PPA", "KEY_LOL", "KEY_NDE",
		"KEY_ROB", "KEY_BOP", "KEY_S", "KEY_BUF", "KEY_FA",
		"KEY_FO", "KEY_ROFL", "KEY_PE", "KEY_CRO", "KEY_ZUP",
		"KEY_ZOR", "KEY_PUF", "KEY_UMP", "KEY_PO", "KEY_NCO",
		"KEY_A", "KEY_I", "KEY_U", "KEY_E", "KEY_O"
	};

    public UILabel[] keyboardLabels;

    public NameReaderGui readerGui;

    public UIWidget marker;

    private UIWidget moveSrcMarker;

    private GameObject[] slots;

    public OnOutOfBounds outOfBoundsLeft;

    public OnOutOfBounds outOfBoundsRight;

    public OnOutOfBounds outOfBoundsTop;

    public OnOutOfBounds outOfBoundsBottom;

    private PlayerController ownerPlayerController;

    public int rows;

    public int columns;

    private int selectedX;

    private int selectedY;

    private float lastInput;

    /// <summary>
    /// Static, so a single comma-terminated sequence of label names is shared by every panel; for
    /// example, confirming labels named 3 then 0 gives "3,0,".
    /// </summary>
    public static string nameKeyboardCode = string.Empty;

    public event OnSelected onSelected;
    public event OnDeselected onDeselected;

    public int[] getMarkerPosition()
    {
        return new int[2] { selectedX, selectedY };
    }

    public void enableMarker(int setPositionX = 0, int setPositionY = 0)
    {
        selectedX = setPositionX;
        selectedY = setPositionY;
        lastInput = Time.time;
        marker.gameObject.SetActive(true);
        updateSelection();
    }

    public static string rebuildTextFromCode(string nameKeyCode)
    {
        // RemoveEmptyEntries drops the empty piece after the trailing comma, so "3,0," yields
        // indices 3 and 0; each piece must parse as an integer within keyboardTable.
        string[] array = nameKeyCode.Split(new string[1] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
        string text = string.Empty;
        for (int i = 0; i < array.Length; i++)
        {
            int num = int.Parse(array[i]);
            string text2 = keyboardTable[num];
            text += CatalogManager.Self[text2];
        }
        return NameReaderDisplay.rebuildText(text);
    }

    /// <summary>
    /// Stores the requested position, fires the callback for the first edge crossed (checked left,
    /// right, top, then bottom) and then clamps the position back into the grid. For example,
    /// moving down from the last row sets selectedY to rows, calls outOfBoundsBottom, then restores
    /// rows - 1.
    /// </summary>
    public void setSelection(int x, int y)
    {
        selectedX = x;
        selectedY = y;
        if (selectedX < 0)
        {
            if (outOfBoundsLeft != null)
            {
                outOfBoundsLeft();
            }
        }
        else if (selectedX >= columns)
        {
            if (outOfBoundsRight != null)
            {
                outOfBoundsRight();
            }
        }
        else if (selectedY < 0)
        {
            if (outOfBoundsTop != null)
            {
                outOfBoundsTop();
            }
        }
        else if (selectedY >= rows)
        {
            if (outOfBoundsBottom != null)
            {
                outOfBoundsBottom();
            }
        }
        else
        {
            updateSelection();
        }
        selectedX = Mathf.Clamp(selectedX, 0, columns - 1);
        selectedY = Mathf.Clamp(selectedY, 0, rows - 1);
    }

    public void disableMarker()
    {
        marker.gameObject.SetActive(false);
    }

    public void enableMarker()
    {
        lastInput = Time.time;
        marker.gameObject.SetActive(true);
        updateSelection();
    }

    /// <summary>
    /// Slots are laid out row by row, so with 5 columns the position x 2, y 1 is slot 7; until
    /// Start fills slots, the marker is not moved.
    /// </summary>
    public void updateSelection()
    {
        if (slots != null)
        {
            marker.transform.position = slots[selectedY * columns + selectedX].transform.position;
        }
        if (moveSrcMarker != null)
        {
            if (readerGui.moveSrcContainer == null)
            {
                moveSrcMarker.color = Color.clear;
            }
            else
            {
                moveSrcMarker.color = new Color(1f, 1f, 1f, 0.5f);
                moveSrcMarker.transform.position = slots[readerGui.moveSrcSlot].transform.position;
            }
        }
        // Keyboard users never see the marker, whichever caller enabled it.
        if (ownerPlayerController.isUsingKeyboard)
        {
            disableMarker();
        }
    }

    private void Start()
    {
        // Each slot is looked up by its index as a child name, so the grid needs children named 0
        // through rows * columns - 1.
        slots = new GameObject[rows * columns];
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < columns; j++)
            {
                int num = i * columns + j;
                slots[num] = base.transform.Find(num.ToString()).gameObject;
            }
        }
        updateSelection();
    }

    private void Update()
    {
        if (GamePlayManager.gamePaused)
        {
            return;
        }
        if (ownerPlayerController.isUsingController)
        {
            if (marker.gameObject.activeSelf)
            {
                // Navigation repeats at most every 0.2 seconds while the stick is held, and the
                // 0.1 threshold ignores small axis values.
                if (Time.time - lastInput > 0.2f)
                {
                    float axis = ownerPlayerController.inputPlayer.GetAxis("Menu Horizontal");
                    // Horizontal input takes priority: the vertical axis is read only when the
                    // horizontal one is within the threshold, so a diagonal moves sideways first.
                    if (Mathf.Abs(axis) > 0.1f)
                    {
                        if (Mathf.Sign(axis) > 0f)
                        {
                            setSelection(selectedX + 1, selectedY);
                            lastInput = Time.time;
                        }
                        else
                        {
                            setSelection(selectedX - 1, selectedY);
                            lastInput = Time.time;
                        }
                    }
                    else
                    {
                        float axis2 = ownerPlayerController.inputPlayer.GetAxis("Menu Vertical");
                        if (Mathf.Abs(axis2) > 0.1f)
                        {
                            // A positive vertical axis moves up, which lowers selectedY.
                            if (Mathf.Sign(axis2) > 0f)
                            {
                                setSelection(selectedX, selectedY - 1);
                                lastInput = Time.time;
                            }
                            else
                            {
                                setSelection(selectedX, selectedY + 1);
                                lastInput = Time.time;
                            }
                        }
                    }
                }
                int num = selectedY * columns + selectedX;
                UILabel component = slots[num].GetComponent<UILabel>();
                // Confirm is acted on only when the slot object itself carries a UILabel; the
                // child search below is used only to report the selection.
                if (ownerPlayerController.inputPlayer.GetButtonDown("Confirm") && component != null)
                {
                    addTextPart(component);
                }
                if (onSelected != null)
                {
                    if (readerGui.moveSrcContainer == null || component == null)
                    {
                        UILabel componentInChildren = slots[num].GetComponentInChildren<UILabel>();
                        if (componentInChildren != null)
                        {
                            onSelected(componentInChildren);
                        }
                        else if (onDeselected != null)
                        {
                            onDeselected();
                        }
                    }
                }
            }
        }
        else if (UICamera.hoveredObject != null)
        {
            // Mouse input only reports what is hovered; adding text goes through onClickButton.
            UILabel component2 = UICamera.hoveredObject.GetComponent<UILabel>();
            if (component2 != null)
            {
                if (onSelected != null)
                {
                    onSelected(component2);
                }
            }
            else if (onDeselected != null)
            {
                onDeselected();
            }
        }
    }

    public virtual void init(NameReaderGui _readerGui, PlayerController _ownerPlayerController)
    {
        setupKeyboardLabels();
        readerGui = _readerGui;
        ownerPlayerController = _ownerPlayerController;
    }

    public void setMoveSource(string container, int slot)
    {
        readerGui.moveSrcContainer = container;
        readerGui.moveSrcSlot = slot;
        updateSelection();
    }

    private void addTextPart(UILabel label)
    {
        if (readerGui.addTextPart(label.text))
        {
            // The label name is recorded only when the display accepted the text, which keeps the
            // code in step with the shown name.
            nameKeyboardCode = nameKeyboardCode + label.name + ",";
        }
    }

    private void confirmName()
    {
        readerGui.confirmName(nameKeyboardCode);
    }

    private void clearName(bool reset = false)
    {
        readerGui.clearName(reset);
        // The key code is emptied even on reset, so the restored default name has no recorded key
        // sequence.
        nameKeyboardCode = string.Empty;
    }

    private void setupKeyboardLabels()
    {
        for (int i = 0; i < keyboardLabels.Length; i++)
        {
            keyboardLabels[i].text = CatalogManager.Self[keyboardTable[i]];
        }
    }

    public void onClickButton(UILabel selectedText)
    {
        // Controller players add text through Confirm in Update, so clicks are ignored for them.
        if (ownerPlayerController.isUsingController)
        {
            return;
        }
        if (selectedText != null)
        {
            addTextPart(selectedText);
        }
    }
}
