/*
 * Draws a vertical list of rows with GUILayout and returns the selected index, which the caller
 * must pass back in on the next GUI call. Each row reserves its own layout rect, so clicks can be
 * tested against it. Mouse events change the selection or call the double-click callback, then
 * consume the event. Rows are drawn only on Repaint. The short overloads fall back to the "Label"
 * style and no callback.
 */
using UnityEngine;

public class GUILayoutx {
	
	/// <summary>
	/// Receives the list index of the row that was double-clicked.
	/// </summary>
	public delegate void DoubleClickCallback(int index);
	
	public GUILayoutx()
	{
		
	}
	
	public static int SelectionList(int selected, GUIContent[] list)
	{
		// The string "Label" converts implicitly to the GUIStyle of that name in the current skin.
		return SelectionList(selected, list, "Label", null);
	}
	
	public static int SelectionList(int selected, GUIContent[] list, GUIStyle elementStyle)
	{
		return SelectionList(selected, list, elementStyle, null);
	}
	
	public static int SelectionList(int selected, GUIContent[] list, DoubleClickCallback callback)
	{
		return SelectionList(selected, list, "Label", callback);
	}

	public static int SelectionList( int selected, GUIContent[] list, GUIStyle elementStyle, DoubleClickCallback callback)
	{
		for (int i = 0; i < list.Length;  i++) {
			// GetRect is called for every row on every event, so the layout pass and later events
			// see the same sequence of rects to hit-test against.
			Rect r = GUILayoutUtility.GetRect( list[i], elementStyle);
			bool hover = r.Contains( Event.current.mousePosition);
			if (hover && Event.current.type != EventType.Repaint)
				Debug.Log("hover "+Event.current.type+" "+Event.current.clickCount);
			
			// The second press of a double click has clickCount 2, so it skips this branch and
			// goes to the callback without changing the selection. Use() stops other controls from
			// handling the same click.
			if (hover && Event.current.type == EventType.MouseDown && Event.current.clickCount == 1) {
				selected = i;
				Event.current.Use();
			}
			else if (hover && callback != null && Event.current.type == EventType.MouseDown && Event.current.clickCount == 2)
			{
				callback(i);
				Event.current.Use();
			}
			else if ( Event.current.type == EventType.Repaint) {
				elementStyle.Draw(r, list[i], hover, false, i == selected, false);
			}
		}
		// If no row took a click, the input index comes back unchanged.
		return selected;
	}
	
	public static int SelectionList(int selected, string[] list)
	{
		return SelectionList(selected, list, "Label", null);
	}
	
	public static int SelectionList(int selected, string[] list, GUIStyle elementStyle)
	{
		return SelectionList(selected, list, elementStyle, null);
	}
	
	public static int SelectionList(int selected, string[] list, DoubleClickCallback callback)
	{
		return SelectionList(selected, list, "Label", callback);
	}

	public static int SelectionList( int selected, string[] list, GUIStyle elementStyle, DoubleClickCallback callback)
	{
		for (int i = 0; i < list.Length;  i++) {
			Rect r = GUILayoutUtility.GetRect( new GUIContent(list[i]), elementStyle);
			bool hover = r.Contains( Event.current.mousePosition);
			
			// Here any MouseDown selects, including the second press of a double click. The
			// callback fires on the following MouseUp with clickCount 2.
			if (hover && Event.current.type == EventType.MouseDown) {
				selected = i;
				Event.current.Use();
			}
			else if (hover && callback != null && Event.current.type == EventType.MouseUp && Event.current.clickCount == 2)
			{
				callback(i);
				Event.current.Use();
			}
			else if ( Event.current.type == EventType.Repaint) {
				elementStyle.Draw(r, list[i], hover, false, i == selected, false);
			}
		}
		return selected;
	}
}
