/*
 * Moves a cursor over a panel of rows × columns slot objects using a pad's menu axes.
 * initializePanel must run first. It fills the row-major slots array and the table of holes,
 * either from child order plus the missingRowCols text or from children named by their index.
 * Update reads the axes at most once per configured time gap, steps past holes, lets
 * refreshSelection deal with leaving the grid through the edge callbacks, and passes the marked
 * slot to onMarked every frame. Without a pad it passes the hovered object to onHover instead.
 * Subclasses react through onMarked, onHover and updateSelectionMarker.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using Rewired;
using Rewired.Examples;

public class SCMMarkerPanel : MonoBehaviour {
	
	/// <summary>
	/// Called when the cursor leaves that edge. Returning true plays the blip sound, while a null
	/// callback or false stays silent.
	/// </summary>
	public delegate bool OnOutOfBounds();
	public enum MarkerPositionEnabling { DefaultPosition, OldPosition, NewPosition}
	public bool useSourceMarker = false;
	
	public bool orderedChildren = false;
	public int defaultX;
	public int defaultY;


	private enum SelectionMovement { None = 0, Down = 1, Up = 2, Left = 3, Right = 4, UpLeft = 5, UpRight = 6, DownLeft = 7, DownRight = 8 };


	public UIWidget marker;
	protected UIWidget moveSrcMarker;
	protected GameObject[] slots;
	
	public GameObject selectedSlot;
	
	public OnOutOfBounds outOfBoundsLeft;
	public OnOutOfBounds outOfBoundsRight;
	public OnOutOfBounds outOfBoundsTop;
	public OnOutOfBounds outOfBoundsBottom;
	
	protected PlayerController ownerPlayerController;
	
	public string missingRowCols;
	public int rows;
	public int columns;
	private int selectedX;
	private int selectedY;
	
	/// <summary>
	/// Maps a row index to the columns in that row that have no slot. moveSelection skips over
	/// these cells.
	/// </summary>
	private Dictionary<int, List<int>> missingRowColsArray = new Dictionary<int, List<int>>();
	
	
	/// <summary>
	/// Holds the interface timer value of the last accepted move and limits how often pad input is
	/// taken.
	/// </summary>
	private float lastInput;

	public bool disablePanelInput;

	public void setPanelOwner(PlayerController newOwner){
		
		ownerPlayerController = newOwner;
		
	}
	
	public PlayerController getPanelOwner(){
		
		return ownerPlayerController;
		
		
	}
	
	public void refreshSelection(){
	
		// An edge move is pulled back one step. The blip plays only if that edge's callback exists
		// and returns true, while a move inside the grid always plays it.
		bool play = true;
		
		
		if(selectedX < 0){
			if(outOfBoundsLeft == null || !outOfBoundsLeft()){

				play = false;
				
			}
			
			this.moveSelection(SelectionMovement.Right);
		
		}else if(selectedX >= columns){
			
			if(outOfBoundsRight == null || !outOfBoundsRight()){
				
				play = false;
				
			}
			
			this.moveSelection(SelectionMovement.Left);
		
		}else if(selectedY < 0){
			
			if(outOfBoundsTop == null || !outOfBoundsTop()){

				play = false;								

			}
			
			this.moveSelection(SelectionMovement.Down);
		
		}else if(selectedY >= rows){
			
			if(outOfBoundsBottom == null || !outOfBoundsBottom()){

				play = false;				
			}
			
			this.moveSelection(SelectionMovement.Up);
		
		}else{
		
			this.updateSelection();
			
		}
		
		
		if(play){	
			EvilAudioManager.Self.PlaySFX("GLOBAL", "blip", EvilAudioManager.LoopType.NoLoop);
		}
		
		
		
	
		// Clamping is a final guard that keeps updateSelection's index inside the grid; for
		// example, x = 5 with 5 columns becomes 4.
		selectedX = Mathf.Clamp(selectedX, 0, columns-1);
		selectedY = Mathf.Clamp(selectedY, 0, rows-1);
		
		this.updateSelection();
	}
	
	
	public void disableMarker(){
		
		marker.gameObject.SetActive(false);
		
	}
	
	/// <summary>
	/// OldPosition keeps the last cursor cell. NewPosition takes the given cell without checking it
	/// against the grid bounds or the holes.
	/// </summary>
	public void enableMarker(MarkerPositionEnabling positioning = MarkerPositionEnabling.DefaultPosition, int setPositionX = 0, int setPositionY = 0){
	
		switch(positioning){
		
		case MarkerPositionEnabling.DefaultPosition:
			
			selectedX = defaultX;
			selectedY = defaultY;
			
			break;
			
		case MarkerPositionEnabling.OldPosition:
			break;
			
		case MarkerPositionEnabling.NewPosition:
			
			selectedX = setPositionX;
			selectedY = setPositionY;
			
			break;
		
		}

		// Restarts the input gap, so no axis move is taken until padInterfaceInputTimeGap has
		// passed.
		lastInput = EvilTimer.interfaceTimer.time;
		
		marker.gameObject.SetActive(true);
		
		updateSelection();	
		
	}
	
	public bool isMarkerEnabled(){
	
		return marker.gameObject.activeSelf;
		
	}
	
	public int[] getMarkerPosition(){
	
		return new int[]{selectedX, selectedY};
			
	}

	private void moveSelection(SelectionMovement movement){
	
	
		// Steps at least once, then keeps stepping the same way while it lands on a hole. With
		// "1:2" as a hole, moving Right from (x=1, y=1) lands on (x=3, y=1). The result may fall
		// outside the grid, and refreshSelection handles that.
		do{

			switch(movement){

				case SelectionMovement.Down:

					selectedY++;
					break;

				case SelectionMovement.Up:

					selectedY--;
					break;
	
				case SelectionMovement.Right:

					selectedX++;
					break;

				case SelectionMovement.Left:

					selectedX--;
					break;

				case SelectionMovement.UpLeft:

					selectedY--;
					selectedX--;
					break;

				case SelectionMovement.UpRight:

					selectedY--;
					selectedX++;
					break;

				case SelectionMovement.DownLeft:

					selectedY++;
					selectedX--;
					break;

				case SelectionMovement.DownRight:

					selectedY++;
					selectedX++;
					break;
				
			}


		}while(missingRowColsArray.ContainsKey(selectedY) && missingRowColsArray[selectedY].Contains(selectedX));
	
	}
	
	private void Update(){
		
		if(disablePanelInput){
			
			return;
			
		}
		
		if(ownerPlayerController.isUsingController){
		
			if(moveSrcMarker == null && useSourceMarker){
		
				moveSrcMarker = NGUITools.AddChild(marker.transform.parent.gameObject, marker.gameObject).GetComponent<UIWidget>();
				
				moveSrcMarker.color = new Color(1f, 1f, 1f, 0.5f);
		
			}
			
			
			if(isMarkerEnabled()){
				
				// The axes are read only once the time since the last move exceeds the configured
				// gap, so holding the stick repeats the move at that rate.
				if(EvilTimer.interfaceTimer.time - lastInput > GameOptions.Self.padInterfaceInputTimeGap){
				
					float axisX = this.ownerPlayerController.inputPlayer.GetAxis("Menu Horizontal");
					float axisY = this.ownerPlayerController.inputPlayer.GetAxis("Menu Vertical");
					
					
					SelectionMovement movement = SelectionMovement.None;

					// An axis counts only past 0.5. A positive vertical value means Up, and
					// together with a horizontal direction it gives a diagonal.
					if(Mathf.Abs(axisX) > 0.5f){

						if(Mathf.Sign(axisX) > 0){
							movement = SelectionMovement.Right;
						}else{
							movement = SelectionMovement.Left;
						}
						
					}

					
					if(Mathf.Abs(axisY) > 0.5f){
						
						if(Mathf.Sign(axisY) > 0){

							switch(movement){
								
								case SelectionMovement.Right:

									movement = SelectionMovement.UpRight;

									break;

								case SelectionMovement.Left:

									movement = SelectionMovement.UpLeft;

									break;

								default:

									movement = SelectionMovement.Up;

									break;
									
							}

							
						}else{

							switch(movement){
									
								case SelectionMovement.Right:

									movement = SelectionMovement.DownRight;
									
									break;
									
								case SelectionMovement.Left:

									movement = SelectionMovement.DownLeft;
									
									break;
									
								default:

									movement = SelectionMovement.Down;
									
									break;
								
							}

						}
						
					}
										
					
					if(movement != SelectionMovement.None){
						
						this.moveSelection(movement);							
						this.refreshSelection();							
						
						lastInput = EvilTimer.interfaceTimer.time;
					
					}
						
				}
				
				// Uses a row-major index; for example, (x=2, y=1) in a 4-column grid is index 6.
				int selectedIndex = selectedY * columns + selectedX;

				// Skips a grid with no cells. onMarked runs every frame, not just after a move, so
				// subclasses check button presses themselves.
				if (rows * columns != 0) {
					this.onMarked (slots [selectedIndex]);
				}
				
			}
		}else{
		
			// Without a pad, selection follows whatever object the UI camera reports under the
			// pointer.
			this.onHover(UICamera.hoveredObject);
			
		}
	
	}
	
	
	protected virtual void onMarked(GameObject go){}//DO NOTHING
	protected virtual void onHover(GameObject go){}//DO NOTHING

	public void updateSelection(){
		
		// Until initializePanel has filled the slots array, only the source marker and keyboard
		// steps run.
		if(slots != null){
			selectedSlot = slots[selectedY*columns+selectedX];		
			
			marker.transform.position = selectedSlot.transform.position;

		}
		
		if(moveSrcMarker != null){
			this.updateSelectionMarker();
		}
		
		// Keyboard users see no grid marker, because it is hidden after each update.
		if(ownerPlayerController.isUsingKeyboard){

			this.disableMarker();
		
		}
	}
	
	public virtual void updateSelectionMarker(){}
	
	
	protected void initializePanel(PlayerController _ownerPlayer){
		
		ownerPlayerController = _ownerPlayer;
		
		if(orderedChildren){
			
			// missingRowCols lists comma-separated entries of the form row:col.col. For example,
			// "0:1.2,3:0" marks columns 1 and 2 of row 0 and column 0 of row 3 as holes. A
			// repeated row makes Dictionary.Add throw.
			if(!missingRowCols.IsNullOrEmpty()){
			
				string[] lines = missingRowCols.Split(new string[]{","}, StringSplitOptions.None);
				
				for (int i = 0; i < lines.Length; i++) {
					
					string[] line = lines[i].Split(new string[]{":"}, StringSplitOptions.None);
					int y = int.Parse(line[0]);
					
					missingRowColsArray.Add(y, new List<int>());
					
					string[] vals = line[1].Split(new string[]{"."}, StringSplitOptions.None);
					
					for (int j = 0; j < vals.Length; j++) {
						
						missingRowColsArray[y].Add(int.Parse(vals[j]));
						
					}
				
				}
				
			}

			slots = new GameObject[rows*columns];
			for(int ii = 0; ii < rows; ii++){

				for(int jj = 0; jj < columns; jj++){
					
					int currSlotIndex = ii*columns+jj;
					
					// Cell i takes child i, so the child positions count the hole cells too.
					if(!missingRowColsArray.ContainsKey(ii) || !missingRowColsArray[ii].Contains(jj)){
					
						slots[currSlotIndex] = transform.GetChild(currSlotIndex).gameObject;
						
					}else{
						slots[currSlotIndex] = null;
						
					}
				}	
			}
			
		}else{
			
			slots = new GameObject[rows*columns];
			
			for(int ii = 0; ii < rows; ii++){

				for(int jj = 0; jj < columns; jj++){
					
					int currSlotIndex = ii*columns+jj;
					
					// Each cell's child is found by name, so cell 6 is the child named "6". A cell
					// with no such child becomes a hole.
					Transform trans = transform.Find(currSlotIndex.ToString());
					
					if(trans == null){
						slots[currSlotIndex] = null;
						
						if(missingRowColsArray.ContainsKey(ii)){
							
							missingRowColsArray[ii].Add(jj);
							
						}else{
						
							missingRowColsArray.Add(ii, new List<int>(){jj});
						
						}
						
					}else{
		
						
						slots[currSlotIndex] = trans.gameObject;
						
					}
				}	
			}
		
		}	
		
		// The cursor starts at defaultX, defaultY, and that cell must hold a slot for the marker
		// to be placed.
		selectedX = defaultX;
		selectedY = defaultY;
		
		updateSelection();
	}

}
