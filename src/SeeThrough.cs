/*
 * MonoBehaviour whose Start and Update are both empty, so it has no effect at runtime.
 */
using UnityEngine;

public class SeeThrough : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
