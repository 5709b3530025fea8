/*
 * Shakes the transform it sits on by stacking independent shake instances: shake() starts one, and
 * Update sums every active instance's random position and roll offsets, each scaled by shakeCurve
 * over its elapsed time. Instances expire after shakeDuration, and when the last one ends, the
 * position captured before the first shake is restored.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraShaker : MonoBehaviour
{
    public float shakeDuration = 4f; //lenght of effect
    public float shakeAmount = .7f; //displacement intensity
    public float shakeRotIntensity = .7f; //rotation intensity

    private Transform camTransform;
    public AnimationCurve shakeCurve;
    Vector3 originalPos;
    float originalZ;
    public List<shaker> shakers;
    private List<shaker> toRemove;

    public class shaker
    {
        public bool shaking;
        public float shakeElapsed;
    }

    void Start()
    {
        camTransform = transform;
        shakers = new List<shaker>();
        toRemove = new List<shaker>();
    }

    public void shake()
    {
        shaker s = new shaker();
        s.shaking = true;
        s.shakeElapsed = 0.0f;
        // The resting position is captured only when no shake is running, so an overlapping shake
        // doesn't record an already shaken position.
        if (shakers.Count == 0) originalPos = camTransform.localPosition;
        shakers.Add(s);
    }

    void Update()
    {
        Vector3 posOffset = Vector3.zero;
        float rotOffset = 0;
        foreach (shaker s in shakers)
        {
            s.shakeElapsed += Time.deltaTime;
            // The curve is sampled at normalised time: with shakeDuration 4, a shake 1 second in
            // reads the curve at 0.25.
            float s_currentShakingIntensity = shakeCurve.Evaluate(s.shakeElapsed / shakeDuration);
            posOffset += Random.insideUnitSphere * shakeAmount * s_currentShakingIntensity;
            rotOffset += Random.Range(-shakeRotIntensity, shakeRotIntensity) * s_currentShakingIntensity;
           
            if (s.shakeElapsed > shakeDuration)
            {
                s.shaking = false;
                toRemove.Add(s);
            }
        }

        if (shakers.Count > 0)
        {
            // The offset is added onto the local position held before shaking began, while the rotation is replaced
            // by this frame's summed roll.
            camTransform.localPosition = originalPos + posOffset;
            camTransform.localRotation = Quaternion.Euler(0, 0, rotOffset);
        }

        // Removal waits until after the loop because changing shakers while enumerating it throws.
        foreach (shaker s in toRemove) { shakers.Remove(s); }
        if (toRemove.Count > 0 && shakers.Count == 0) camTransform.localPosition = originalPos;
        toRemove.Clear();
    }
}
