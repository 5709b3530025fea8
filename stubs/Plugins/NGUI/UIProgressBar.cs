// Stand-in for NGUI (the UI plug-in): UIProgressBar (a 0..1 value shown by filling its foreground widget) and UISlider.
using UnityEngine;

public class UIProgressBar : MonoBehaviour {
    public UIWidget foregroundWidget;

    [SerializeField] float mValue = 1f;

    public float value {
        get => mValue;
        set {
            mValue = Mathf.Clamp01(value);
            if (foregroundWidget is UIBasicSprite sprite)
                sprite.fillAmount = mValue;
        }
    }
}

public class UISlider : UIProgressBar { }
