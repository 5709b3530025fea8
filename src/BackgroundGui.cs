/*
 * Shows and hides one shared background object. The object is created under the GUI root the first
 * time it is opened, or again after it has been destroyed; close only deactivates it.
 */
using UnityEngine;

public class BackgroundGui : MonoBehaviour
{
	private static GameObject background;

	public static void open()
	{
		if(background==null) {
			background = NGUITools.AddChild(GameOptions.Self.GuiRoot, (GameObject)Resources.Load("Gui/Background"));
		}
		background.SetActive(true);
	}
	
	public static void close()
	{
		if(background!=null) {
			background.SetActive(false);
		}
	}
}
