/*
 * Turns the referenced post-processing layer and volume on or off to match the current quality
 * level. Level 0 enables both, level 1 disables both, and any other level leaves them as they are.
 * Awake applies the level once, then FixedUpdate checks the quality level about once per second
 * and reapplies it only when it has changed. On hardware below shader model 3.0 none of this runs.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

public class CameraPostEffectsOnOffViaQuality : MonoBehaviour {

	float elapsed;

	[Header("[References]")]
	public PostProcessLayer postProcessLayer;
	public PostProcessVolume postProcessVolume;

	[Header("[Debug]")]
	public bool postEffectsDisabled;
	public int supportedShaderModel;
	public int currentQuality;
	public int oldQuality;
	int myQualityLevel = -1;

	void Awake ()
	{
		supportedShaderModel = SystemInfo.graphicsShaderLevel;
		if (supportedShaderModel < 30)
			postEffectsDisabled = true;

		currentQuality = QualitySettings.GetQualityLevel ();
		oldQuality = currentQuality;
		setPostEffectsViaQuality (currentQuality);
	}

	void setPostEffectsViaQuality(int _newQuality)
	{
		if (supportedShaderModel < 30)
			return;
		
		switch (_newQuality) {
		case 0:
			postProcessLayer.enabled = true;
			postProcessVolume.enabled = true;
			break;
		case 1:
			postProcessLayer.enabled = false;
			postProcessVolume.enabled = false;
			break;
		default:
			break;
		}

		myQualityLevel = _newQuality;
	}

	void FixedUpdate ()
	{
		if (postEffectsDisabled)
			return;

		elapsed += Time.fixedDeltaTime;

		// Fixed time accumulates here, so the check runs on the first fixed step after more than
		// one second has passed, and then the counter restarts at zero.
		if (elapsed > 1) {
			currentQuality = QualitySettings.GetQualityLevel ();

			elapsed = 0;

			if (currentQuality != oldQuality) {
				setPostEffectsViaQuality (currentQuality);
				oldQuality = currentQuality;
			}
		}
	}

}
