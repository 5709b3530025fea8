/*
 * Each frame, eases this object's height toward the first player's height rounded plus 0.1,
 * ignoring any error.
 */
using UnityEngine;

public class HeightMapObj : MonoBehaviour
{
    float vel;

    private void Update()
    {
        try
        {
            float val = GamePlayManager.Self.playingPlayers[0].playerController.transform.position.y;

            val = Mathf.Round(val) + 0.1f;

            transform.position = new Vector3(transform.position.x, Mathf.SmoothDamp(transform.position.y, val, ref vel, 0.1f, 1000f, Time.smoothDeltaTime), transform.position.z);
        }
        catch
        { }
    }
}
