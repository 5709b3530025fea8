/*
 * Bobs the object up and down around its start position on a sine of gameplay time. Each
 * instance's speed is scaled by a random factor between 0.8 and 1.2, so neighbouring instances
 * fall out of step.
 */
using UnityEngine;

public class AutoFloater : MonoBehaviour {
    public float magnitude = 1f;
    public float speed = 1f;
    private Vector3 startPos;

    void Start () {
        speed *= Random.Range(0.8f, 1.2f);
        startPos = transform.position;
    }

    void Update () {
        float ftime = EvilTimer.gameplayTimer.time * speed;
        transform.position = startPos + Vector3.up * Mathf.Sin(ftime) * magnitude;
    }
}
