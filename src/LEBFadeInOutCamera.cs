using System;
using UnityEngine;

/// <summary>
/// Fades the camera's fade plane: FadeIn fades from Color back to the scene, otherwise the scene
/// fades out to Color (Color is r, g, b from 0 to 1). OnComplete fires after Time.
/// </summary>
[System.Serializable]
public class LEBFadeInOutCamera : LEBlock
{
    [NonSerialized]
    Easing timer;

    public override void setup()
    {
        addProperty("FadeIn", LEBlockPropertyType.PTBool);
        addProperty("Time", LEBlockPropertyType.PTFloat, 1f);
        addProperty("Color", LEBlockPropertyType.PTVector3);
        addSocket("OnComplete", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        Vector3 rgb = getPropertyVector3("Color");
        Color color = new Color(rgb.x, rgb.y, rgb.z);
        float time = getPropertyFloat("Time");

        if (getPropertyBool("FadeIn"))
            EvilCameraManager.Self.FadeIn(time, EasingType.Linear, color);
        else
            EvilCameraManager.Self.FadeOutColor(color, time, EasingType.Linear);

        // A timer of its own: the fades keep their own completion callbacks.
        if (timer != null)
            EasingManager.removeEasingImmediate(timer);
        timer = Easing.easeFloat(0f, 1f, time, EasingType.Linear, RenderTimerType.UnityUpdate).setOnEasingComplete(delegate (Easing es)
        {
            timer = null;
            propagate("OnComplete", false, null);
        });
        return false;
    }

    public override string stringInfo()
    {
        return getPropertyBool("FadeIn") ? "Camera Fade In" : "Camera Fade Out";
    }

    public override void reset(bool reinitialize)
    {
        if (timer != null)
            EasingManager.removeEasingImmediate(timer);
        timer = null;
    }
}
