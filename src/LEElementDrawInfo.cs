/*
 * Serializable editor layout for one graph element: a window id and a rectangle.
 */
using UnityEngine;

[System.Serializable]
public class LEElementDrawInfo {
	public int windowID;
	public SRect positionAndSize=new SRect();
}
