/*
 * Controls an editor snapping grid. It owns a Grid, chooses which world axis is held fixed
 * (currentMode 0, 1 or 2 for X, Y or Z) and turns the mouse position into a point on the grid
 * plane. refreshPoint orients the plane for the mode and angle, intersects it through
 * EditorGui.Self.RaycastPlane, snaps the hit to cells and moves the grid to follow the given
 * position. The window method draws the settings panel and edits fixedCoordinate, angle and cell
 * size. In 2D mode the cell width doubles as the on/off switch, with a negative width meaning no
 * snapping.
 */
using UnityEngine;
using System;
using System.Globalization;

public class EditorGrid  {
	Grid grid;
	
	public bool snapOnGrid;
	public bool validPosition;
	public Vector3 position;
	public Rect windowRect;
	float _fixedCoordinate;
	public float angle;
	bool twoDmode = false;
	
	public float defaultWidth = .5f;
	string[] modeNames = new string[3]{"X","Y","Z"};
	/// <summary>
	/// Index of the fixed axis, matching modeNames; refreshPoint also uses it as a Vector3 indexer,
	/// so it must stay between 0 and 2.
	/// </summary>
	public int currentMode = 1;

	public EditorGrid() {
		grid = new Grid(600,defaultWidth,10,true, new Color(.5f,.5f,.5f,.5f), new Color(.5f,.5f,.5f,1f));
		windowRect = new Rect(0f,Screen.height - 130f,250,130);
		cellWidth = defaultWidth;
	}

	public float fixedCoordinate{
		get {
			return _fixedCoordinate;
		}
		set{
			_fixedCoordinate = value; 
		}
	}

	public void set2Dmode(bool enabled){
		twoDmode = enabled;
		if (twoDmode) {
			// 2D mode locks the fixed axis to Z and starts with snapping off, which a negative
			// cell width signals.
			cellWidth = -1;
			currentMode = 2;
		} else {
			cellWidth = defaultWidth;
		}
	}

	/// <summary>
	/// Unit vector along the fixed axis; axis below is its complement, with 1 on the two free axes.
	/// </summary>
	public Vector3 direction{
		get{
			switch (currentMode) {
				case 0:
					return new Vector3(1,0,0);
				case 1:
					return new Vector3(0,1,0);
				case 2:
					return new Vector3(0,0,1);
			}
			return Vector3.zero;
		}
	}

	public Vector3 axis{
		get{
			switch (currentMode) {
				case 0:
					return new Vector3(0,1,1);
				case 1:
					return new Vector3(1,0,1);
				case 2:
					return new Vector3(1,1,0);
			}
			return Vector3.zero;
		}
	}

	/// <summary>
	/// Writing the width rebuilds the grid through Resize.
	/// </summary>
	public float cellWidth{
		get{
			return grid.cellWidth;
		}
		set{
			grid.cellWidth = value;
			grid.Resize();
		}
	}

	public Vector3 offset{
		get{
			return grid.offset;
		}
	}

	public int macroCellWidth{
		get{
			return grid.macroCellPass;
		}
		set{
			grid.macroCellPass = value;
			grid.Resize();
		}
	}

	public bool enabled()
	{
		return snapOnGrid;
	}
	
	public bool mouseHover(){
		Vector2 mp = new Vector2(Input.mousePosition.x,Screen.height - Input.mousePosition.y);
		return windowRect.Contains(mp);
	}

	public Vector3 inverseTransformPosition(Vector3 p){
		return grid.inverseTransformPosition(p);
	}
	
	public Vector3 transformPosition(Vector3 p){
		return grid.transformPosition(p);
	}

	public Vector3 refreshPoint (Vector3 _position)
	{
		Vector3 toRet = _position;
		switch (currentMode) {
			case 0:
				grid.rotation = Quaternion.Euler(angle ,0f, 90f);
				break;
			case 1:
				grid.rotation = Quaternion.Euler(0, angle ,0f);
				break;
			case 2:
				grid.rotation = Quaternion.Euler(90 ,0, 0) * Quaternion.Euler(0, angle, 0f);
				break;
		}
		// The grid's local up is the plane normal, which is why the snapping below masks local X
		// and Z.
		Vector3 planeNormal = grid.rotation * Vector3.up;
		Vector3 intersection = EditorGui.Self.RaycastPlane(grid.position,planeNormal);
		// RaycastPlane signals a miss with every component at float.MinValue. In that case
		// -Vector3.one is returned, which is an ordinary point, so callers must read
		// validPosition.
		if (intersection != Vector3.one*float.MinValue) {
			toRet = grid.position + intersection;
		}else{
			validPosition = false;
			return -Vector3.one;
		}

		// Snapping happens in grid space and is converted back, so it follows the grid's rotation;
		// a width of zero or less skips it.
		if (grid.cellWidth > 0) {
			toRet = grid.inverseTransformPosition(toRet);
			position  = Vector3Extension.SnapToGrid(toRet,grid.cellWidth,grid.offset,new Vector3(1,0,1));
			position = grid.transformPosition(position);
		}else{
			position = toRet;
		}
		
		// The result takes fixedCoordinate on the fixed axis and the snapped values on the other
		// two. For example, mode 1, fixedCoordinate 2 and position (1.5, 0.3, 4) give (1.5, 2, 4).
		Vector3 pos = Vector3.zero;
		pos[currentMode] = fixedCoordinate;
		pos[(currentMode + 1) % 3] = position[(currentMode + 1) % 3];
		pos[(currentMode + 2) % 3] = position[(currentMode + 2) % 3];


		// The grid itself recentres on the input position snapped to macro cells of cellWidth
		// times macroCellPass, for example 0.5 × 10 = 5 units, so it moves in coarse steps.
		_position = grid.inverseTransformPosition(_position);
		_position = Vector3Extension.SnapToGrid(_position,grid.cellWidth*grid.macroCellPass,grid.offset,new Vector3(1,0,1));
		_position = grid.transformPosition(_position);

		_position[currentMode] = fixedCoordinate;

		grid.position = _position;
		// From here on, position holds the grid centre, not the point that is returned.
		position = grid.position;
		validPosition = true;
		return pos;

	}

	
	public void setVisible(bool visible){
		grid.SetVisible(visible);
	}
	
	public void onGui()
	{
		windowRect = GUI.Window (742, windowRect, window, new GUIContent("Grid", "Grid"));
	}

	public void toggle(){
		if (!twoDmode) {
			snapOnGrid = !snapOnGrid;
		}else{
			if (cellWidth > 0) {
				cellWidth = -1;
			}else{
				cellWidth = defaultWidth;
			}
		}
	}
	
	void window(int id)
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label("Enabled (Key: G)");
		// Enabled means the snap flag in 3D and a positive cell width in 2D, which is what toggle
		// flips in each mode.
		bool enabled = (!twoDmode &&snapOnGrid) || (twoDmode && cellWidth > 0);
		if (GUILayout.Button(enabled+"")) {
			toggle();
		}
		GUILayout.EndHorizontal();
		
		if (enabled) {
			if (!twoDmode) {
				GUILayout.BeginHorizontal ();
				currentMode = GUILayout.Toolbar (currentMode, modeNames);
				GUILayout.EndHorizontal ();
				// The window height fits its content and stays anchored to the screen bottom: 130
				// with the axis toolbar, 100 in 2D and 50 when disabled.
				windowRect = new Rect(windowRect.x , Screen.height - 130,250,130);
			}else{
				windowRect = new Rect(windowRect.x , Screen.height - 100,250,100);
			}
			GUILayout.BeginHorizontal();
			GUILayout.Label("Position");
			if (GUILayout.Button("+")) {
				fixedCoordinate += cellWidth;
			}
			string s = GUILayout.TextField(fixedCoordinate.ToString("0.0###", CultureInfo.InvariantCulture),GUILayout.Width(30));
			// Parsing uses the invariant culture to match the formatting. Text that fails to
			// parse, such as a lone "-" while typing, is ignored and the old value is kept.
			try{
				float val = float.Parse(s, CultureInfo.InvariantCulture);
				if (val != fixedCoordinate) {
					fixedCoordinate = val;
				}
			}catch{}
			if (GUILayout.Button("-")) {
				fixedCoordinate -= cellWidth;
			}
			
			GUILayout.Label("Rotation");
			string s2 = GUILayout.TextField(angle.ToString("0.0###", CultureInfo.InvariantCulture),GUILayout.Width(30));
			try{
				float val = float.Parse(s2, CultureInfo.InvariantCulture);
				if (val != angle) {
					angle = val;
				}
			}catch{
			}
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("to selection") && EditorGui.Self.selectedObject != null) {
				fixedCoordinate = EditorGui.Self.selectedObject.transform.position[currentMode];
			}
			GUILayout.Label("              Cell size");
			string s3 = GUILayout.TextField(grid.cellWidth.ToString("0.0###", CultureInfo.InvariantCulture),GUILayout.Width(30));
			try{
				float val = float.Parse(s3, CultureInfo.InvariantCulture);
				// Zero is rejected; a negative value is accepted and turns snapping off.
				if (val != grid.cellWidth && val != 0) {
					cellWidth = val;
				}
			}catch{ }
			GUILayout.EndHorizontal();
		}else{
			windowRect = new Rect(windowRect.x ,Screen.height - 50,250,50);
		}
	}
}
