// Stand-in for NGUI (the UI plug-in): UIButton (runs its onClick delegates when clicked) and UICamera
// (the hovered object, and Click: the host's way to click an object as NGUI's input does).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour {
    // False while the game blocks every button.
    public static bool buttonsAreEnabled = true;

    // The button being clicked while its delegates run.
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    // NGUI's click message, sent by UICamera.
    protected virtual void OnClick() {
        if (current != null || !buttonsAreEnabled || !isActiveAndEnabled)
            return;
        current = this;
        try {
            EventDelegate.Execute(onClick);
        } finally {
            current = null;
        }
    }
}

public class UICamera : MonoBehaviour {
    // The object under the mouse.
    public static GameObject hoveredObject { get; set; }

    // The object that has the focus: the one last clicked.
    public static GameObject selectedObject { get; set; }

    // Clicks `go`: it becomes the hovered and selected object and gets the "OnClick" message, if active.
    public static void Click(GameObject go) {
        hoveredObject = go;
        selectedObject = go;
        if (go != null && go.activeInHierarchy)
            go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
    }
}
