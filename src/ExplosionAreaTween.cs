/*
 * Sizes an area effect to a radius, then eases its scale linearly from 98% to 102% of that size
 * over the effect's recycle time, removing the easing when disabled.
 */
using UnityEngine;

public class ExplosionAreaTween : MonoBehaviour {

    float fadeTime;
    Vector3 newSize;
    Easing ease;

    public void setRadius(float radius) {
        float diameter = radius * 2f;
        if(fadeTime == 0f) {
            // Worked out on the first call only and ends 0.05 s before the recycler's time, so
            // later calls reuse it.
            fadeTime = GetComponent<EffectRecycler>().autoRecycleAfterTime - 0.05f;
        }
        transform.localScale = Vector3.one * (diameter);
        // Base scale that the easing callback multiplies each frame.
        newSize = transform.localScale;
        if(ease != null) {
            // Drops the earlier easing so that two callbacks don't both write the scale.
            EasingManager.removeEasingImmediate(ease);
        }
        ease = Easing.easeFloat(0.98f, 1.02f, fadeTime, EasingType.Linear, RenderTimerType.UnityUpdate).setOnEasingProgressFloat((es, val) => {
            transform.localScale = (newSize * val);
        });
    }

    void OnDestory() {
        if(ease != null) {
            EasingManager.removeEasingImmediate(ease);
        }
    }

    void OnDisable() {
        if(ease != null) {
            EasingManager.removeEasingImmediate(ease);
        }
    }

}
