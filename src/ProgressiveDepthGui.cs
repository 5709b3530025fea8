/*
 * Base for GUIs stacked by draw depth. setProgressiveDepth gives a GUI the next depth from a
 * caller-held counter, restarting at 0 when areAllGuisFree is true.
 */
using UnityEngine;

public abstract class ProgressiveDepthGui : MonoBehaviour {
	private NguiWidgetDepthManager nguiWidgetDepthManager;
	protected UIWidget mainWidget;
	
	protected static void setProgressiveDepth(ProgressiveDepthGui gui, ref int currentDepth) {
		if (gui.areAllGuisFree())
			currentDepth = 0;
		
		if (gui.nguiWidgetDepthManager == null) {
			gui.mainWidget.depth = currentDepth++;
		} else {
			// With a depth manager, the counter advances by whatever setWidgetDepth returns.
			currentDepth += gui.nguiWidgetDepthManager.setWidgetDepth(currentDepth);
		}
	}
	
	protected void Awake() {
		nguiWidgetDepthManager = GetComponent<NguiWidgetDepthManager>();
		mainWidget = GetComponent<UIWidget>();
	}
	
	protected abstract bool areAllGuisFree();
}
