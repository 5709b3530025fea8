/*
 * Sways the object about its start position, x by sine within ±4 and y by cosine within ±1, using
 * random phases and one random speed from 0 to 2.
 */
using UnityEngine;

public class Sferamilano : MonoBehaviour
{
    public Vector3 startpos;
    public Vector2 r;

    private float speed;

    private void Start()
    {
        startpos = transform.position;
        r = new Vector2(Random.Range(0, 10.0f), Random.Range(0, 10.0f));
        speed = Random.Range(0.0f, 2);
    }

    // Update is called once per frame

    private void Update()
    {
        transform.position = startpos + new Vector3(Mathf.Sin((Time.time + r.x) * speed) * 4,
                                 Mathf.Cos((Time.time + r.y) * speed));
    }
}
