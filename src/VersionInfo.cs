/*
 * Shows a label in the bottom-right corner, rebuilt every frame from optional parts: the frame
 * rate with a running average, the version text, the window size, and the quality level with the
 * shader LOD limit. Start also sets the global shader LOD limit to 600.
 */
using System;
using UnityEngine;

public class VersionInfo : MonoBehaviour {

	public string version;
	public EvilGuiLabel label;

	public bool showFPS;
	public bool showVERSION;
	public bool showRESOLUTION;
	public bool showQUALITY;

	float currentFPS;
	float averageFPS;
	float currentAverage;
	float howmanyFPSnumbers;
	float fps;
	String fpsstr;
	float elapsed;

	void Start(){
		Shader.globalMaximumLOD = 600;
		label = EvilGuiLabel.create("GameInfo.Version", version, 256, 16, null, EvilGuiComponent.Align.Bottom, EvilGuiComponent.Align.Right);
		label.setAlignment(EvilGuiComponent.Align.Bottom, EvilGuiComponent.Align.Right);
		label.setColor(new Color(1,1,1,.8f));
	}

	void Update(){
		string str = String.Empty;

		elapsed += Time.deltaTime;

		fps += 1;
		// Frames are counted until more than a second has passed. The count then becomes
		// currentFPS and joins an average over every sample since start, so samples of 58 and 60
		// average 59. Resetting elapsed to zero drops the overshoot.
		if (elapsed > 1){
			currentFPS = fps;
			fps = 0;
			elapsed = 0;

			averageFPS += currentFPS;
			howmanyFPSnumbers += 1;

			currentAverage = averageFPS / howmanyFPSnumbers;
		}
		if (showFPS)
			str = "FPS:" + currentFPS.ToString() + " (" + String.Format("{0:0.##}", currentAverage.ToString()) + ")" + "\n";

		if (showVERSION)
			str += version;

		if (showRESOLUTION)
			str += "\nRES:" + Screen.width + "x" + Screen.height;

		if (showQUALITY)
			str += "\nQL: " + QualitySettings.GetQualityLevel() + " LOD: " + Shader.globalMaximumLOD;

		
		label.setText (str);
	}

}
