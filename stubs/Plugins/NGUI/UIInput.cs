// Stand-in for NGUI (the UI plug-in): UIInput, a text field; it keeps its value, shows it on its label and raises
// onChange when the value changes and onSubmit when it is submitted. While selected it takes the typed characters
// and submits on Return, as NGUI's does.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour {
    // The input whose delegates are running.
    public static UIInput current;

    public UILabel label;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string mValue = "";

    public string value {
        get => mValue;
        set {
            value = value ?? "";
            if (value == mValue)
                return;
            mValue = value;
            if (label != null)
                label.text = value;
            Raise(onChange);
        }
    }

    // Whether the field has the keyboard focus (it is UICamera's selected object).
    public bool isSelected {
        get => UICamera.selectedObject == gameObject;
        set {
            if (value)
                UICamera.selectedObject = gameObject;
            else if (isSelected)
                UICamera.selectedObject = null;
        }
    }

    public void RemoveFocus() {
        isSelected = false;
    }

    // Enter pressed in the field (or the host's call after setting the value).
    public void Submit() {
        Raise(onSubmit);
    }

    void Update() {
        if (!isSelected)
            return;
        string typed = "";
        foreach (char c in Input.inputString)
            if (c >= ' ' && c != 127)
                typed += c;
        if (typed.Length > 0)
            value = mValue + typed;
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            Submit();
    }

    void Raise(List<EventDelegate> list) {
        UIInput previous = current;
        current = this;
        try {
            EventDelegate.Execute(list);
        } finally {
            current = previous;
        }
    }
}
