/*
 * Applies an ordered or hatched dithering effect by blitting the camera image through a material
 * that samples one gradient texture chosen by type. OnRenderImage calls setType when ditherType
 * changes and uploads the texture when flagged. It repacks the numeric fields into two vectors
 * when they, the screen size or forceParametersUpdate ask for it; the None type copies the image
 * unchanged.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[ExecuteInEditMode]

public class EvilDithering : ImageEffectBase {
	
	public enum DitherTypeEnum {
		None = 0,
		PerceptualPattern = 1,
		SelectivePattern = 2,
		SelectiveNoise = 3,
		Hatch8bit = 4,
		Hatch1bit = 5
	}
	
	public DitherTypeEnum ditherType;
	public string ________________________________________PARAMS;
	
	public Texture2D			ditheringTex;
	
	public float				videoIntensity;

	public float				contrast				= 100f;
	
	public float				bw2color;
	
	public float				grain					= 1f;
	
	public float				widthCorrection;
	
	public bool					forceParametersUpdate;
	
	
	void Awake() {
	

		shader = Shader.Find("JALVAVO/Dithering");



		
		changedData = true;
		changedTexture = true;

	}

	Vector4 data1;
	Vector4 data2;


	bool changedTexture;
	bool changedData;
	
	int oldSW;
	int oldSH;
		

	/// <summary>
	/// Starts at None, so setType loads no texture until ditherType first differs from None.
	/// </summary>
	DitherTypeEnum oldDitherType;
	
	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination) {

		if (oldDitherType != ditherType) {
			setType(ditherType);
			changedData = true;
			changedTexture = true;
			oldDitherType = ditherType;
		}

		if (changedTexture || forceParametersUpdate) {
			material.SetTexture ("_DiTex0", ditheringTex);
			
			changedTexture = false;
		}


		if (Screen.width != oldSW || Screen.height != oldSH) {
			oldSW = Screen.width;
			oldSH = Screen.height;
			changedData = true;
		}

		if (changedData || forceParametersUpdate) {
			
			// Guards the divisions below: a grain of 0 or less is reset to 1 and written back to
			// the field. With grain 2 and correction 1, a 1920 by 1080 screen gives 960 by 540.
			if (grain <= 0) { grain = 1; }
			
			data1.x = Screen.width / grain * widthCorrection;
			data1.y = Screen.height / grain;

			
			// Percent fields are scaled to fractions, so contrast 100 becomes 1.
			data1.z = (videoIntensity / 100);
			
			data2.y = bw2color; 
			data2.z = ( (float)contrast / 100);

			material.SetVector ("_Data1", data1);
			material.SetVector ("_Data2", data2);

			changedData = false;
		}


		if (ditherType == DitherTypeEnum.None) {
			Graphics.Blit (source, destination);
		} else
		{
			Graphics.Blit (source, destination,material);
		}

		
	}
	
	public void setZeroEffect () {
		
	}
	
	public void setType(DitherTypeEnum _type) {
		string _texName = string.Empty;
		switch (_type) {
			case DitherTypeEnum.None:
				setZeroEffect();
				break;
			
			case DitherTypeEnum.PerceptualPattern:
				_texName		="Grad8_Perceptual_Pattern";
				break;
				
			case DitherTypeEnum.SelectivePattern:
				_texName		= "Grad8_Selective_Pattern";
				break;
	

			case DitherTypeEnum.SelectiveNoise:
				_texName		= "Grad8_Selective_Noise";
				break;
			
			case DitherTypeEnum.Hatch8bit:
				_texName		= "Grad8BW_hatch";
				break;

			case DitherTypeEnum.Hatch1bit:
				_texName		= "Grad8BW_hatchbw";
				break;
			
			default:
				break;
			
		}
		// None and unknown values leave _texName empty, so the current texture is kept.
		if (_texName != string.Empty) {
			
			ditheringTex = Resources.Load (_texName) as Texture2D;
		
			changedTexture = true;
		}
	}
	
	/// <summary>
	/// Sets the fields without checking them; grain is only corrected when the next frame repacks
	/// the data.
	/// </summary>
	public void setParams(float _videoIntensity, float _contrast, float _bw2Color, float _grain) {

		changedData = true;
		
		videoIntensity = _videoIntensity;
		contrast = _contrast;
		bw2color = _bw2Color;
		grain = _grain;
	}

	
}
