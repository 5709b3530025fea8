using UnityEngine;
using UnityEngine.UI;

public class FpsCounter : MonoBehaviour
{
    float elapsed;
    int fps;
    Text label;
	// Use this for initialization
	void Start ()
    {
        fps = 0;
        label = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Counts frames over real time; Time.deltaTime is scaled, so a changed timeScale skews the
        // result.
        elapsed += Time.deltaTime;

        fps++;

        if(elapsed > 1)
        {
            label.text = "FPS: " + fps.ToString();
            // Subtracting 1 keeps the overshoot in the next window instead of discarding it.
            elapsed -= 1;
            fps = 0;
        }
	}
}
