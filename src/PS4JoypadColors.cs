/*
 * Adjusts an RGB triple with a joystick. Three buttons pick the channel, two others raise or lower
 * it by one for each frame they are held, and two Text labels show the channel and the values.
 */
using UnityEngine;
using UnityEngine.UI;

public class PS4JoypadColors : MonoBehaviour {

	public int selectedChannel;
	public int[] rgb;

	public Text labelChan;
	public Text labelRgb;

	public AudioSource audioSource;

	// Use this for initialization
	void Start () {
		// Replaces any values set in the Inspector with three zeros.
		rgb = new int[3];
	}
	
	// Update is called once per frame
	void Update () {
		// When several of these buttons are held in one frame, the later check wins, so Button0
		// selects blue over the others.
		if (Input.GetKey(KeyCode.Joystick1Button1)) {
			selectedChannel = 0;
		}

		if (Input.GetKey(KeyCode.Joystick1Button3)) {
			selectedChannel = 1;
		}

		if (Input.GetKey(KeyCode.Joystick1Button0)) {
			selectedChannel = 2;
		}
		var tx = "CHANNEL: ";

		switch (selectedChannel) {
		case 0:
			tx += "R";
			break;
		case 1:
			tx += "G";
			break;
		case 2:
			tx += "B";
			break;
		}

		labelChan.text = tx;

		// Displayed before this frame's change, so the label trails the values by one frame.
		labelRgb.text = "R: " + rgb[0] + " G: " + rgb[1] + " B: " + rgb[2];

		if (Input.GetKey(KeyCode.Joystick1Button5)) {
			rgb[selectedChannel]++;
		}

		if (Input.GetKey(KeyCode.Joystick1Button4)) {
			rgb[selectedChannel]--;
		}
		// Keeps every channel within 0 to 255 after the button changes; holding Button4 at 0
		// leaves it at 0.
		for (int i = 0; i < rgb.Length; i++) {
			rgb[i] = Mathf.Clamp(rgb[i], 0, 255);
		}
	}
}
