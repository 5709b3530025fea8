/*
 * Runs the confirm and clear button grid of a name entry screen. Start collects slot children
 * named "0", "1" and so on as a rows by columns grid, and a marker follows the selected cell. With
 * a controller, Update moves the selection by the menu axes at most every 0.2 seconds,
 * setSelection hands edge moves to the out-of-bounds callbacks, and Confirm acts by slot name.
 * With a mouse, hovering drives onSelected and clicks arrive through onClickButton. init must
 * supply the reader GUI and owning player before Update or updateSelection run.
 */
using UnityEngine;

public class NameReaderConfirmPanel : MonoBehaviour
{
	public NameReaderGui readerGui;

	public UIWidget marker;

	private UIWidget moveSrcMarker;

	private GameObject[] slots;

	/// <summary>
	/// Invoked when a move leaves the grid on that side; the stored selection is clamped back
	/// inside afterwards.
	/// </summary>
	public NameReaderConfirmPanel.OnOutOfBounds outOfBoundsLeft;

	public NameReaderConfirmPanel.OnOutOfBounds outOfBoundsRight;

	public NameReaderConfirmPanel.OnOutOfBounds outOfBoundsTop;

	public NameReaderConfirmPanel.OnOutOfBounds outOfBoundsBottom;

	private PlayerController ownerPlayerController;

	public int rows;

	public int columns;

	private int selectedX;

	private int selectedY;

	/// <summary>
	/// Time of the last accepted stick move, used to throttle repeats.
	/// </summary>
	private float lastInput;

	public int[] getMarkerPosition()
	{
		return new int[]
		{
			this.selectedX,
			this.selectedY
		};
	}

	/// <summary>
	/// A call with no arguments binds to the parameterless overload below, which keeps the current
	/// cell and stamps Time.time instead of the interface timer.
	/// </summary>
	public void enableMarker(int setPositionX = 0, int setPositionY = 0)
	{
		this.selectedX = setPositionX;
		this.selectedY = setPositionY;
		this.lastInput = EvilTimer.interfaceTimer.time;
		this.marker.gameObject.SetActive(true);
		this.updateSelection();
	}

	public event NameReaderConfirmPanel.OnSelected onSelected;

	public event NameReaderConfirmPanel.OnDeselected onDeselected;

	public void setSelection(int x, int y)
	{
		this.selectedX = x;
		this.selectedY = y;
		// Only one edge is reported per call, checked left, right, top, bottom, and the marker is
		// not moved then. E.g. with 3 columns, x = 3 fires outOfBoundsRight and the clamp below
		// stores 2.
		if (this.selectedX < 0)
		{
			if (this.outOfBoundsLeft != null)
			{
				this.outOfBoundsLeft();
			}
		}
		else if (this.selectedX >= this.columns)
		{
			if (this.outOfBoundsRight != null)
			{
				this.outOfBoundsRight();
			}
		}
		else if (this.selectedY < 0)
		{
			if (this.outOfBoundsTop != null)
			{
				this.outOfBoundsTop();
			}
		}
		else if (this.selectedY >= this.rows)
		{
			if (this.outOfBoundsBottom != null)
			{
				this.outOfBoundsBottom();
			}
		}
		else
		{
			this.updateSelection();
		}
		this.selectedX = Mathf.Clamp(this.selectedX, 0, this.columns - 1);
		this.selectedY = Mathf.Clamp(this.selectedY, 0, this.rows - 1);
	}

	public void disableMarker()
	{
		this.marker.gameObject.SetActive(false);
	}

	public void enableMarker()
	{
		this.lastInput = Time.time;
		this.marker.gameObject.SetActive(true);
		this.updateSelection();
	}

	public void updateSelection()
	{
		if (this.slots != null)
		{
			// Slots are stored row-major: cell (x, y) is slot y * columns + x, e.g. x 1, y 1 with
			// 3 columns is slot 4.
			this.marker.transform.position = this.slots[this.selectedY * this.columns + this.selectedX].transform.position;
		}
		if (this.moveSrcMarker != null)
		{
			// The move-source marker is hidden while no move source is set; otherwise it is drawn
			// half transparent on that slot.
			if (this.readerGui.moveSrcContainer == null)
			{
				this.moveSrcMarker.color = Color.clear;
			}
			else
			{
				this.moveSrcMarker.color = new Color(1f, 1f, 1f, 0.5f);
				this.moveSrcMarker.transform.position = this.slots[this.readerGui.moveSrcSlot].transform.position;
			}
		}
		// Keyboard users get no marker, even straight after enableMarker.
		if (this.ownerPlayerController.isUsingKeyboard)
		{
			this.disableMarker();
		}
	}

	private void Start()
	{
		this.slots = new GameObject[this.rows * this.columns];
		for (int i = 0; i < this.rows; i++)
		{
			for (int j = 0; j < this.columns; j++)
			{
				int num = i * this.columns + j;
				// Each slot child must exist under its index name, because the result of Find is
				// used directly.
				this.slots[num] = base.transform.Find(num.ToString()).gameObject;
			}
		}
		this.updateSelection();
	}

	private void Update()
	{
		if (GamePlayManager.gamePaused)
		{
			return;
		}
		if (this.ownerPlayerController.isUsingController)
		{
			if (this.marker.gameObject.activeSelf)
			{
				if (Time.time - this.lastInput > 0.2f)
				{
					float axis = this.ownerPlayerController.inputPlayer.GetAxis("Menu Horizontal");
					// Horizontal input takes priority; vertical is read only while horizontal
					// stays within the 0.1 dead zone.
					if (Mathf.Abs(axis) > 0.1f)
					{
						if (Mathf.Sign(axis) > 0f)
						{
							this.setSelection(this.selectedX + 1, this.selectedY);
							this.lastInput = Time.time;
						}
						else
						{
							this.setSelection(this.selectedX - 1, this.selectedY);
							this.lastInput = Time.time;
						}
					}
					else
					{
						float axis2 = this.ownerPlayerController.inputPlayer.GetAxis("Menu Vertical");
						if (Mathf.Abs(axis2) > 0.1f)
						{
							if (Mathf.Sign(axis2) > 0f)
							{
								// A positive vertical axis moves up the grid, so y decreases.
								this.setSelection(this.selectedX, this.selectedY - 1);
								this.lastInput = Time.time;
							}
							else
							{
								this.setSelection(this.selectedX, this.selectedY + 1);
								this.lastInput = Time.time;
							}
						}
					}
				}
				// Actions go by slot name: "0" confirms, "1" clears with reset, "2" clears
				// without; only slots that carry their own UILabel respond.
				int num = this.selectedY * this.columns + this.selectedX;
				UILabel component = this.slots[num].GetComponent<UILabel>();
				if (this.ownerPlayerController.inputPlayer.GetButtonDown("Confirm") && component != null)
				{
					string name = component.gameObject.name;
					if (name != null)
					{
						if (!(name == "0"))
						{
							if (!(name == "1"))
							{
								if (name == "2")
								{
									this.clearName(false);
								}
							}
							else
							{
								this.clearName(true);
							}
						}
						else
						{
							this.confirmName();
						}
					}
				}
				if (this.onSelected != null)
				{
					// Hover feedback uses the first UILabel in the slot or its children. While a
					// move source is set, it fires only for slots without their own UILabel.
					if (this.readerGui.moveSrcContainer == null || component == null)
					{
						UILabel componentInChildren = this.slots[num].GetComponentInChildren<UILabel>();
						if (componentInChildren != null)
						{
							this.onSelected(componentInChildren);
						}
						else if (this.onDeselected != null)
						{
							this.onDeselected();
						}
					}
				}
			}
		}
		else if (UICamera.hoveredObject != null)
		{
			// Mouse path: a hovered UILabel is selected and any other hovered object deselects;
			// nothing happens when nothing is hovered.
			UILabel component2 = UICamera.hoveredObject.GetComponent<UILabel>();
			if (component2 != null)
			{
				if (this.onSelected != null)
				{
					this.onSelected(component2);
				}
			}
			else if (this.onDeselected != null)
			{
				this.onDeselected();
			}
		}
	}

	public virtual void init(NameReaderGui _readerGui, PlayerController _ownerPlayerController)
	{
		this.readerGui = _readerGui;
		this.ownerPlayerController = _ownerPlayerController;
	}

	public void setMoveSource(string container, int slot)
	{
		this.readerGui.moveSrcContainer = container;
		this.readerGui.moveSrcSlot = slot;
		this.updateSelection();
	}

	private void confirmName()
	{
		this.readerGui.confirmName(NameReaderPanel.nameKeyboardCode);
	}

	/// <summary>
	/// Clears both the reader GUI and the shared keyboard code, so a later confirm passes an empty
	/// code.
	/// </summary>
	private void clearName(bool reset = false)
	{
		this.readerGui.clearName(reset);
		NameReaderPanel.nameKeyboardCode = string.Empty;
	}

	public void onClickButton(UILabel selectedText)
	{
		// Clicks are ignored for controller users, whose presses Update already handles.
		if (this.ownerPlayerController.isUsingController)
		{
			return;
		}
		if (selectedText != null)
		{
			string name = selectedText.gameObject.name;
			if (name != null)
			{
				if (!(name == "0"))
				{
					if (!(name == "1"))
					{
						if (name == "2")
						{
							this.clearName(false);
						}
					}
					else
					{
						this.clearName(true);
					}
				}
				else
				{
					this.confirmName();
				}
			}
		}
	}

	public delegate void OnSelected(UILabel text);

	public delegate void OnDeselected();

	public delegate void OnOutOfBounds();
}
