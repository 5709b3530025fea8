/*
 * Bobs the object back and forth along world z around its start position by sine within ±range,
 * with a random phase and its speed scaled by 0.8 to 1.2.
 */
using System;
using UnityEngine;

public class WorldMapIsland : MonoBehaviour
{
    private float offset;
    private Vector3 startPos;

    public float speed = 1;
    public float range = 1;

    private void Start()
    {
        offset = UnityEngine.Random.value;
        startPos = transform.position;
        speed *= UnityEngine.Random.Range(0.8f, 1.2f);
    }

    private void Update()
    {
        transform.position =
            startPos + Vector3.forward * Mathf.Sin((offset + Time.time) * speed) * range;
    }
}
