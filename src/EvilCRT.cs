/*
 * Renders a CRT-style effect by blitting the camera image through the base class's material, which
 * samples an aperture texture and a scanline texture. OnRenderImage reacts to a new CRTType by
 * calling setType, which overwrites the tuning fields with that type's preset. It packs the fields
 * into two vectors only when a flag, a screen resize or forceParametersUpdate asks for it. The
 * set*Params methods let other scripts change intensities and raise the data flag for the next
 * frame.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[ExecuteInEditMode]

public class EvilCRT : ImageEffectBase {
	
	public enum CRTTypeEnum {
		None = 0,
		Scanlines1 = 1,
		Scanlines2 = 2,
		ApertureGrid1 = 3,
		ApertureGrid2 = 4,
		ApertureQuad = 5,
		ApertureQuad2 = 6
	}
	/// <summary>
	/// Compared with oldCRTType every frame. Choosing a type other than the remembered one makes
	/// the next OnRenderImage run setType, which replaces any intensity, size and texture values
	/// entered by hand.
	/// </summary>
	public CRTTypeEnum CRTType;

	
	public string ________________________________________PARAMS;
	// Properties
	public Texture2D			apertureTex;
	public float				apertureSize				= 3f;
	public float				apertureIntensity;
	public float				apertureWidthCorrection;

	
	public Texture2D			scanlineTex;
	public int					scanlineTiling				= 4;
	public float				scanlineIntensity;
	
	public float				videoIntensity				= 0.25f;
	public float				blackLevel					= 0.02f;
	
	/// <summary>
	/// When true, the vectors and textures are uploaded every frame, so direct edits to the public
	/// fields take effect without a type or screen change.
	/// </summary>
	public bool					forceParametersUpdate;
	
	
	void Awake() {
	
		shader = Shader.Find("JALVAVO/CRT");

		apertureTex = Resources.Load ("aperture30pix") as Texture2D;
		scanlineTex = Resources.Load ("scanline4") as Texture2D;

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
	/// Starts at None, so a CRTType left at None never calls setType, and the textures loaded in
	/// Awake are used with the field values as set.
	/// </summary>
	CRTTypeEnum oldCRTType;
	
	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination) {

			// Both textures are read for their sizes below, so the frame is left unprocessed when
			// either is missing.
			if (apertureTex == null || scanlineTex == null) {return;}

		if (oldCRTType != CRTType) {
			setType(CRTType);
			changedData = true;
			changedTexture = true;
			oldCRTType = CRTType;
		}

		if (Screen.width != oldSW || Screen.height != oldSH) {
			oldSW = Screen.width;
			oldSH = Screen.height;
			changedData = true;
		}

		if (changedData || forceParametersUpdate) {
			
			// Aperture tiling is screen pixels per texture pixel, times the size factors. For a
			// 1920-wide screen, a 64-wide texture, apertureSize 3 and correction 1, this is
			// 1920/64*3 = 90.
			data1.x = ((float)Screen.width	/ (float)apertureTex.width) * apertureSize * apertureWidthCorrection;
			data1.y = ((float)Screen.height	/ (float)apertureTex.height) * apertureSize;
			
			data1.z = (videoIntensity); 
			// Scanline repeats: 1080 rows over an 8-row texture with tiling 4 gives 1080/8*4 =
			// 540.
			data1.w = (float)Screen.height / (float)scanlineTex.height * scanlineTiling;
			
			// Intensities are sent as complements, so an aperture intensity of 0.75 becomes 0.25
			// and an intensity of 0 becomes 1.
			data2.x = 1f - apertureIntensity;
			data2.y = 1f - scanlineIntensity;
			data2.z = blackLevel;
			
			material.SetVector ("_Data1", data1);
			material.SetVector ("_Data2", data2);

			changedData = false;
		}

		if (changedTexture || forceParametersUpdate) {
			material.SetTexture ("_ApertureTex", apertureTex);
			material.SetTexture ("_ScanlineTex", scanlineTex);
			
			changedTexture = false;
		}

		if (CRTType == CRTTypeEnum.None) {
			Graphics.Blit (source, destination);
		} else
		{
			Graphics.Blit (source, destination,material);
		}

		
	}
	
	

	
	void setScanlinesDefaults() {
		apertureIntensity		= 0f;
		
		scanlineIntensity		= 0.75f;
		
		videoIntensity			= 0.25f;
		blackLevel				= 0.02f;
	}
	
	void setApertureDefaults() {
		apertureIntensity		= 0.75f;
		
		scanlineIntensity		= 0f;
		
		videoIntensity			= 0.5f;
		blackLevel				= 0.02f;
	}



	/// <summary>
	/// Each preset starts from one of the two default sets. The scanline types only change tiling
	/// and keep the current aperture texture. The aperture types set size, width correction and
	/// texture, and the quad types also override intensity, black level and video intensity.
	/// </summary>
	public void setType(CRTTypeEnum _type) {
		switch (_type) {
			case CRTTypeEnum.None:
				setZeroEffect();
				break;
			
			case CRTTypeEnum.Scanlines1:
				setScanlinesDefaults();
				
				scanlineTiling			= 4;
				break;
			
			case CRTTypeEnum.Scanlines2:
				setScanlinesDefaults();
				
				scanlineTiling			= 8;
				break;
				
			case CRTTypeEnum.ApertureGrid1:
				setApertureDefaults();
				
				apertureSize = 3;
				apertureWidthCorrection = 1f;
				apertureTex = Resources.Load ("aperture30pix") as Texture2D;
				
				changedTexture = true;
				break;
					
			case CRTTypeEnum.ApertureGrid2:
				setApertureDefaults();
				
				apertureSize = 8;
				apertureWidthCorrection = 1f;
				apertureTex = Resources.Load ("aperture64pix_mobile") as Texture2D;

				changedTexture = true;
				break;
				
			case CRTTypeEnum.ApertureQuad:
				setApertureDefaults();
				
				apertureSize = 3.7f;
				apertureIntensity		= 0.1f;
				apertureWidthCorrection = 0.6f;
								
				blackLevel				= 0f;
				
				videoIntensity			= 1.5f;
				
				apertureTex = Resources.Load ("apertureQuad3") as Texture2D;
				
				changedTexture = true;
				break;
				
			case CRTTypeEnum.ApertureQuad2:
				setApertureDefaults();
				
				apertureSize = 3.4f;
				apertureIntensity		= 0.1f;
				apertureWidthCorrection = 0.8f;
								
				blackLevel				= 0f;
				
				videoIntensity			= 1.5f;
				
				apertureTex = Resources.Load ("apertureQuad3") as Texture2D;
				
				changedTexture = true;
				break;
			default:
				break;
			
		}
	}
	
	public void setZeroEffect () {

	}


	/// <summary>
	/// Resets to the scanline defaults first, so aperture intensity drops to 0 and black level
	/// returns to 0.02 before the two given values apply; the textures are not re-sent.
	/// </summary>
	public void setScanlineParams(float _scanlineIntensity, float _videoIntensity) {
		
		changedData				= true;
		
		setScanlinesDefaults();
		
		scanlineIntensity		= _scanlineIntensity;		
		videoIntensity			= _videoIntensity;		
						
	}

	public void setApertureParams(float _apertureIntensity, float _videoIntensity) {
	
		changedData				= true;

		setApertureDefaults();

		apertureIntensity		= _apertureIntensity;
		videoIntensity			= _videoIntensity;
		
	}
	
	
}
