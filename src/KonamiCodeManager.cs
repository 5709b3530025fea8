/*
 * Watches the input of four players each frame for a ten-step sequence and flips onoff when any
 * player completes it. Stick values are snapped, and a direction counts only when its snapped
 * value changes to ±1, so holding a stick enters a single step. Each player's progress is kept
 * separately in index. Self returns the instance that most recently ran Awake.
 */
using UnityEngine;
using RewiredConsts;
using Rewired;

public class KonamiCodeManager : MonoBehaviour {

	public bool onoff = false;
	public bool _____DEBUG_____;
	public Camera gameCam;
	public Camera gameboyFillCam;
	public bool waitingForGamecam = false;

	/// <summary>
	/// F1 and F2 stand for presses of the Fire1 and Fire2 buttons.
	/// </summary>
	string[] keycodes = new string[] { "U", "U", "D", "D", "R", "L", "R", "L", "F2", "F1" };
	public int[] index;
	string[] horizontalAxis = new string[] {"P1_Horizontal","P2_Horizontal","P3_Horizontal","P4_Horizontal"};
	string[] verticalAxis = new string[] {"P1_Vertical","P2_Vertical","P3_Vertical","P4_Vertical"};
	public Vector2[] oldAxis;
	string[] fire1buttons = new string[] {"P1_Fire1","P2_Fire1","P3_Fire1","P4_Fire1"};
	string[] fire2buttons = new string[] {"P1_Fire2","P2_Fire2","P3_Fire2","P4_Fire2"};

	protected static KonamiCodeManager _self;
	public static KonamiCodeManager Self {
		get {
			return _self;
		}
	}

	void Awake() {
		_self = this;
	}

	void Start() {
		index = new int[4];
		oldAxis = new Vector2[4];

		if(gameboyFillCam != null) {
			gameboyFillCam.enabled = false;
		}
	}

	void UpdateKonamiCodes() {
		// Players are numbered 1 to 4, so every array here is read at i-1.
		for(int i = 1; i < 5; i++) {
			float h = EvilInput.GetAxis(horizontalAxis[i-1]);
			float v = EvilInput.GetAxis(verticalAxis[i-1]);
			// Only values beyond ±0.5 snap to ±1; a value such as 0.3 is kept as it is and never
			// issues a step.
			if(h > 0.5) {
				h = 1;
			}
			if(h < -0.5) {
				h = -1;
			}
			if(v > 0.5) {
				v = 1;
			}
			if(v < -0.5) {
				v = -1;
			}

			bool f1b = EvilInput.GetButtonDown(fire1buttons[i-1]);
			bool f2b = EvilInput.GetButtonDown(fire2buttons[i-1]);
			
			if(h != oldAxis[i-1].x) {
				if(h == 1) {
					IssueCommand(i, "R");
				}
			}
			if(h != oldAxis[i-1].x) {
				if(h == -1) {
					IssueCommand(i, "L");
				}
			}


			
			if(v != oldAxis[i-1].y) {
				if(v == 1) {
					IssueCommand(i, "U");
				}
			}
			if(v != oldAxis[i-1].y) {
				if(v == -1) {
					IssueCommand(i, "D");
				}
			}
			
			if(f1b) {
				IssueCommand(i, "F1");
			}
			if(f2b) {
				IssueCommand(i, "F2");
			}

			oldAxis[i-1] = new Vector2(h, v);
		}
	}

	void IssueCommand(int _p, string _c) {
		int _i = _p-1;
		// A wrong step resets progress to 0 and is not checked again as a first step. For example,
		// pressing U at step 2 of U U D D leaves index at 0, not 1.
		if(_c == keycodes[index[_i]]) {
			index[_p-1]++;
			// After ten correct steps, progress wraps to 0 so the sequence can toggle onoff again.
			if(index[_i] >= 10) {
				index[_i] = 0;
				onoff = !onoff;
			}
		}
		else {
			index[_i]= 0;
		}
	}

	// Update is called once per frame
	void Update () {
		UpdateKonamiCodes();
	}

}
