/*
 * Blinks the attached widget: fully visible during even whole seconds of Time.time and hidden
 * during odd ones.
 */
using UnityEngine;

public class PressKeyBlink : MonoBehaviour {

    UIWidget widget;

	void Start () {
        this.widget = GetComponent<UIWidget>();
	}

	void Update () {
        if (Mathf.FloorToInt(Time.time) % 2 == 0)
        {
            this.widget.alpha = 1;
        }
        else
        {
            this.widget.alpha = 0;
        }
    }
}
