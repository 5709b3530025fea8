/*
 * Gives other scripts one place to switch and tune the camera effects. Each method takes a camera,
 * fetches the matching effect component from it, adds one if it is missing, and forwards the call
 * to that component's setter. The static s property finds the first manager in the scene on first
 * use and caches it.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;


// this class controls the flow of post effect scripts.
public class EvilPostEffectsManager : MonoBehaviour {
	
	protected static EvilPostEffectsManager _self;
	
	
	/// <summary>
	/// Caches the result of FindObjectOfType; while no manager exists, the cache stays null and the
	/// search repeats on each access.
	/// </summary>
	public static EvilPostEffectsManager s {
		get {
			if (_self == null) {
				_self = FindObjectOfType(typeof(EvilPostEffectsManager)) as EvilPostEffectsManager;
			}
			
			return _self;
		}
	}
	
	void Start () {
		
	}
	
	void Update () {
		
	}
	

	public void setColorReductionEffect(Camera _camera, float _colorReductionType) {
	}

	public void setDitheringType(Camera _camera, EvilDithering.DitherTypeEnum _ditherType) {
		EvilDithering camComponent;
			
		camComponent = _camera.GetComponent<EvilDithering>();
		// AddComponent runs the new component's Awake before returning when the object is active,
		// so the shader and flags are set up before setType is called.
		if (camComponent ==null) { camComponent = _camera.gameObject.AddComponent<EvilDithering>();}
		
		camComponent.setType(_ditherType);
		
	}

	public void setDitheringParams(Camera _camera, float _videoIntensity, float _contrast, float _bw2Color, float _grain) {
		EvilDithering camComponent;
		
		camComponent = _camera.GetComponent<EvilDithering>();
		if (camComponent ==null) { camComponent = _camera.gameObject.AddComponent<EvilDithering>();}
		
		camComponent.setParams(_videoIntensity, _contrast, _bw2Color, _grain);
	}
	
	public void setCRTEffect(Camera _camera, EvilCRT.CRTTypeEnum _crtType) {
		EvilCRT camComponent;
		
		camComponent = _camera.GetComponent<EvilCRT>();
		if (camComponent ==null) { camComponent = _camera.gameObject.AddComponent<EvilCRT>();}
		
		camComponent.setType(_crtType);
	}
	public void setCRTScanlineParams(Camera _camera, float _scanlineIntensity, float _videoIntensity) {
		EvilCRT camComponent;
		
		camComponent = _camera.GetComponent<EvilCRT>();
		if (camComponent ==null) { camComponent = _camera.gameObject.AddComponent<EvilCRT>();}
		
		camComponent.setScanlineParams(_scanlineIntensity, _videoIntensity);
	}
	public void setApertureParams(Camera _camera, float _apertureIntensity, float _videoIntensity) {
		EvilCRT camComponent;
		
		camComponent = _camera.GetComponent<EvilCRT>();
		if (camComponent ==null) { camComponent = _camera.gameObject.AddComponent<EvilCRT>();}
		
		camComponent.setApertureParams(_apertureIntensity, _videoIntensity);
	}
	
	

	/// <summary>
	/// The color reduction component needs its Awake to have filled the preset list first, since
	/// its setType indexes that list.
	/// </summary>
	public void setColorReductionType(Camera _camera, EvilColorReduction.ColorReductionTypeEnum _type) {
		EvilColorReduction camComponent;
		
		camComponent = _camera.GetComponent<EvilColorReduction>();
		if (camComponent ==null) { camComponent = _camera.gameObject.AddComponent<EvilColorReduction>();}
		
		camComponent.setType(_type);
	}
}
