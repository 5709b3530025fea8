/*
 * Reduces the camera image to the look of an older machine. A preset table maps each type to a
 * palette texture, a low target resolution and a flag saying whether the palette is read as a mono
 * ramp. OnRenderImage calls setType when ColorReductionType changes, and rebuilds a point-filtered
 * render texture of wid by hei when the screen or that resolution changes. It then runs the shader
 * from the full image into that small texture and stretches the result back to the screen. With
 * CapFPS on, Update paces the shader pass to fps, so the small image is reused between refreshes.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using System.Collections.Generic;

[ExecuteInEditMode]

public class EvilColorReduction : MonoBehaviour {

		//-------------------------------------------------
		//    FIELDS
		//-------------------------------------------------
		public enum ColorReductionTypeEnum {
		None			= 0,
		Teletext		= 1,
		Apple_II_16_colors = 2,
		Apple_II_6_colors = 3,
		Commodore_VIC_20 = 4,
		Commodore_64 = 5,
		Commodore_16_Plus_4 = 6,
		ZX_Spectrum		= 7,
		MSX		= 8,
		MSX2_256_colors		= 9,
		MSX2_4_colors		= 10,
		CGA_palette_1		= 11,
		CGA_palette_2 		= 12,
		CGA_palette_3 		= 13,
		Amiga		= 14,
		Amiga_HAM = 15,
		EGA_320		= 16,
		EGA_640   = 17,
		VGA_320	  = 18,
		VGA_640   = 19,
		Atari_2600 = 20,
		Nintendo_NES = 21,
		Nintendo_SNES = 22,
		Nintendo_Gameboy = 23,
		Nintendo_Gameboy_Hires = 24,
		Nintendo_Gameboy_Hires8 = 25,
		SEGA_Master_System = 26,
		SEGA_GameGear = 27,
		SEGA_Mega_Drive = 28,
		Grayscale_2bit = 29,
		Grayscale_4bit = 30,
		Grayscale_8bit = 31,
		Hercules_Green = 32,
		Hercules_Amber = 33,
		Windows_16_colors = 34
		}

		/// <summary>
		/// Changes to this, from the inspector or from code, are picked up on the next rendered
		/// frame by comparing it with oldColorReductionType.
		/// </summary>
		public ColorReductionTypeEnum ColorReductionType;
		ColorReductionTypeEnum oldColorReductionType;
		
		public string ________________________________________PARAMS;
		public Shader shader;
		public Texture textureRamp;
		public Texture monoRampTex;
		/// <summary>
		/// Target resolution of the pixelated render texture; setType overwrites both values from
		/// the chosen preset.
		/// </summary>
		public int wid;
		public int hei;
		/// <summary>
		/// Refreshes per second for the shader pass when CapFPS is on; Update turns this into an
		/// interval of 1/fps seconds.
		/// </summary>
		public float fps;
		public bool CapFPS;
		public float luminosity;
		public float contrast;
		/// <summary>
		/// Kept as a float because it is passed straight to the shader. setType sets it to 1 or 0
		/// from the preset, and the same value picks which ramp field a preset texture is loaded
		/// into.
		/// </summary>
		public float useMonoRamp;
			
		

		//-------------------------------------------------
		//    INITIALIZE
		//-------------------------------------------------
		void Awake () {
			shader = Shader.Find("JALVAVO/ColorReducer");
			textureRamp = Resources.Load ("AppleII_palette_6colors") as Texture2D;
			monoRampTex = Resources.Load ("gameboy8") as Texture2D;
			
			ColorReductionType = ColorReductionTypeEnum.None;
			wid				= 320;
			hei				= 200;
			useMonoRamp		= 1f;
			contrast		= 100f;
			
			// Seeded with 1 by 2 so that, for any other screen size, the first OnRenderImage sees
			// a resize and creates the pixelated texture.
			ow				= 1;
			oh				= 2;
			
			
			// Must run before any setType call, since setType indexes this list.
			PopulatePresets();
			
			changedData = true;
			changedTexture = true;	
		}

		protected void Start () {
			// Disable if we don't support image effects
			if (!SystemInfo.supportsImageEffects) {
				enabled = false;
				return;
			}
			
			// Shader.Find in Awake leaves shader null when no shader has that name, and that case
			// also disables the component here.
			if (!shader || !shader.isSupported) {
				enabled = false;
			}
		}
		
		/// <summary>
		/// Indexed directly by the enum's integer value in setType, so each preset is added at the
		/// position equal to its type, from None at 0 to Windows_16_colors at 34. Adding an enum
		/// member means adding its preset at the matching place.
		/// </summary>
		public List<reductionPreset> presets;
		
		void PopulatePresets() {
			presets = new List<reductionPreset>();
			
			//type																										//name													//texture															//w		//h		//mono
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.None, 						"None",					string.Empty,															80,		80,		true)		);	
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.Teletext, 					"Teletex",				"Teletext_palette",														78,		69,		true)		);			
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.Apple_II_16_colors, 			"Apple II 16 colors",	"AppleII_palette_color_test_chart (15)",								40,		48,		false)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.Apple_II_6_colors, 			"Apple II 6 colors",	"AppleII_palette_6colors",												280,	192,	true)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.Commodore_VIC_20, 			"Commodore VIC 20",		"CommodoreVIC20_palette_color_test_chart (16)",							176,	184,	false)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.Commodore_64, 				"Commodore 64",			"Commodore64_palette_color_test_chart (16)",							160,	200,	false)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.Commodore_16_Plus_4, 		"Commodore 16 / Plus 4","CommodorePlus4_palette_color_test_chart (121)",						160,	200,	false)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.ZX_Spectrum, 				"ZX Spectrum",			"ZXSpectrum_palette_color_test_chart",									256,	192,	false)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.MSX, 						"MSX",					"MSX_palette",															256,	192,	false)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.MSX2_256_colors, 			"MSX2 256 colors",		"MSX2-VGA_Screen8_palette_color_test_chart (256)",						256,	212,	false)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.MSX2_4_colors, 				"MSX2 4 colors",		"AtariST_4colors",														512,	212,	true)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.CGA_palette_1, 				"CGA palette 1",		"CGA_p1",																320,	200,	true)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.CGA_palette_2, 				"CGA palette 2",		"CGA_p2",																320,	200,	true)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.CGA_palette_3, 				"CGA palette 3",		"CGA_p3",																320,	200,	true)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.Amiga, 						"Amiga",				"MSX2-VGA_Screen8_palette_color_test_chart (256)",						320,	200,	false)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.Amiga_HAM, 					"Amiga HAM",			"RGB_12bits_palette_color_test_chart (4096)",							640,	256,	false)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.EGA_320, 					"EGA 320",				"EGA_palette_color_test_chart",											320,	200,	false)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.EGA_640, 					"EGA 640",				"EGA_palette_color_test_chart",											640,	350,	false)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.VGA_320, 					"VGA 320",				"MSX2-VGA_Screen8_palette_color_test_chart (256)",						320,	200,	false)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.VGA_640, 					"VGA 640",				"MSX2-VGA_Screen8_palette_color_test_chart (256)",						640,	480,	false)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.Atari_2600, 					"ATARI 2600",			"Atari2600_palette(128)",												192,	160,	false)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.Nintendo_NES, 				"Nintendo NES",			"Nintendo-NES",															256,	240,	false)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.Nintendo_SNES, 				"Nintendo SNES",		"Palette_15bit(32768)",													256,	224,	false)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.Nintendo_Gameboy, 			"Nintendo Gameboy",		"gameboy",																160,	144,	true)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.Nintendo_Gameboy_Hires, 		"Nintendo Gameboy Hires",		"gameboy",																480,	432,	true)		);		
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.Nintendo_Gameboy_Hires8, 		"Nintendo Gameboy Hires 8 Colors",		"gameboy8",																480,	432,	true)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.SEGA_Master_System, 			"SEGA Master System",	"Palette_6bit(64)",														256,	240,	false)		);			
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.SEGA_GameGear, 				"SEGA Game Gear",		"Palette_6bit(64)",														160,	144,	false)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.SEGA_Mega_Drive, 			"SEGA Mega Drive",		"Palette_6bit(64)",														320,	480,	false)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.Grayscale_2bit, 				"Grayscale 2bit",		"Grayscale_2bit_palette_color_test_chart",								640,	480,	false)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.Grayscale_4bit, 				"Grayscale 4bit",		"Grayscale_4bit_palette_color_test_chart",								640,	480,	false)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.Grayscale_8bit, 				"Grayscale 8bit",		"Grayscale_8bit_palette_color_test_chart",								640,	480,	false)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.Hercules_Green, 				"Hercules green",		"Hercules_p1",															720,	350,	true)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.Hercules_Amber, 				"Hercules amber",		"Hercules_p2",															720,	350,	true)		);
			presets.Add(	new reductionPreset(ColorReductionTypeEnum.Windows_16_colors, 			"Windows 16 colors",	"Windows_16colors_palette_color_test_chart" ,							640,	480,	false)		);
		}
		
		/// <summary>
		/// One row of the preset table; useRamp stores the mono flag as 1 or 0 so setType can hand
		/// it to the shader as a float.
		/// </summary>
		public class reductionPreset {
			public ColorReductionTypeEnum type;
			public string name;
			public string textureName;
			public int width;
			public int height;
			public int useRamp;
			
			public reductionPreset(ColorReductionTypeEnum _type, string _name, string _textureName, int _w, int _h, bool _ramp) {
				type = _type;
				name = _name;
				textureName = _textureName;
				width = _w;
				height = _h;
				useRamp = _ramp ? 1 : 0;
			}
		}
		
		//-------------------------------------------------
		//    APPLY SHADER
		//-------------------------------------------------
		protected Material reductionMaterial {
			// Creates the material lazily from shader on first use, and again after OnDisable
			// destroys it, since a destroyed Unity object compares equal to null. HideAndDontSave
			// keeps it out of the hierarchy and out of saved scenes.
			get {
				if (m_Material == null) {
					m_Material = new Material (shader);
					m_Material.hideFlags = HideFlags.HideAndDontSave;
				}
				return m_Material;
			}
		}

		protected void OnDisable () {
			if (m_Material)
				DestroyImmediate (m_Material);
			if (pixelatedTexture != null) {
				RenderTexture.ReleaseTemporary(pixelatedTexture);
				pixelatedTexture = null;
				// Raised so that, after the component is re-enabled, the next frame allocates a
				// new pixelated texture even if neither the screen nor the resolution changed.
				changedWidHei = true;
			}
		}
		
		reductionPreset currentPreset;
		
		public void setType (ColorReductionTypeEnum _type) {
			// Entries are found by position, not by their type field. This throws if the list is
			// missing or the value has no entry.
			currentPreset			= presets[(int)_type];
			
			// Remembers the previous resolution, so a preset with the same size as the current one
			// does not force the render texture to be rebuilt.
			oldWid					= wid;
			oldHei					= hei;
			
			wid						= currentPreset.width;
			hei						= currentPreset.height;
			useMonoRamp				= (float)currentPreset.useRamp;

			// Which field a preset texture replaces follows its mono flag. Nintendo_Gameboy loads
			// into monoRampTex and keeps textureRamp, while Commodore_64 loads into textureRamp
			// and keeps monoRampTex.
			if (string.IsNullOrEmpty(currentPreset.textureName)) {
				// A preset without a texture keeps both ramps as they are.
			} else if (useMonoRamp == 1) {
				monoRampTex = Resources.Load (currentPreset.textureName) as Texture2D;	
			} else {
				textureRamp = Resources.Load (currentPreset.textureName) as Texture2D;
			}
				
			if (wid != oldWid || hei != oldHei) {
				changedWidHei = true;	
			} else {
				changedWidHei = false;
			}
			
			changedData = true;
			changedTexture = true;
		}
		
		//-------------------------------------------------
		//    REDUCTION
		//-------------------------------------------------
		
		void Update () {
			// Accumulates frame time; once it exceeds 1/fps the pass is allowed to run once. With
			// fps 10 at 60 frames a second, the flag is raised roughly every sixth or seventh
			// frame. Resetting to 0 drops the overshoot.
			elapsed += Time.deltaTime;
			if (elapsed > 1f/fps) {
				elapsed = 0;
				_do = true;
			}
		}
		
		bool _do;
		float elapsed;
		
		RenderTexture pixelatedTexture;
		Material m_Material;
		

		private int w,h,ow,oh;
		private bool changedTexture;
		private bool changedData;
		private bool changedWidHei;


		private int oldWid, oldHei;

		// Called by camera to apply image effect
		void OnRenderImage (RenderTexture source, RenderTexture destination) {		
			
			// Both ramps are handed to the material below, so if either failed to load, the frame
			// is left unprocessed.
			if (textureRamp == null || monoRampTex == null) {return;}
			
			if (ColorReductionType != oldColorReductionType) {
				setType ( (ColorReductionTypeEnum) (ColorReductionType));
				changedData = true;
					changedTexture = true;
				oldColorReductionType = ColorReductionType;
			}
			
			w = Screen.width;
			h = Screen.height;
			
			// Also catches wid or hei edited directly, not only changes made through setType.
			if (wid != oldWid || hei != oldHei) {
				changedWidHei = true;	
			}
			
			oldWid = wid;
			oldHei = hei;	
			
			if (w != ow || h != oh || changedWidHei) {				
				
				if (pixelatedTexture != null) {RenderTexture.ReleaseTemporary(pixelatedTexture);}

				pixelatedTexture = new RenderTexture(wid, hei, 0);
				pixelatedTexture.isPowerOfTwo = false;
				pixelatedTexture = RenderTexture.GetTemporary(wid, hei);
				pixelatedTexture.anisoLevel = 0;
				// Point filtering keeps hard pixel edges when the small texture is stretched to
				// the screen in the final Blit. Clamping stops edge texels from wrapping to the
				// opposite side.
				pixelatedTexture.filterMode = FilterMode.Point;
				pixelatedTexture.wrapMode = TextureWrapMode.Clamp;
				
				ow = w;
				oh = h;
				
				changedWidHei = false;
				
			}
			// Neither flag is cleared in this method, and both start raised in Awake, so these
			// values are re-sent each frame and inspector edits show at once. Both are scaled from
			// percent: contrast 100 becomes 1, and luminosity 0 stays 0.
			if (changedData) {
				reductionMaterial.SetFloat	( "_Luminosity"	, luminosity / 100);
				reductionMaterial.SetFloat	( "_Contrast"	, contrast / 100);
				
				reductionMaterial.SetFloat	( "_UseMonoRamp"	, useMonoRamp);
				
			}
			
			if (changedTexture) {
				
				reductionMaterial.SetTexture( "_RampTex", textureRamp);		
				reductionMaterial.SetTexture( "_MonoRampTex", monoRampTex);						
			}
			

			if (ColorReductionType == ColorReductionTypeEnum.None) {
				Graphics.Blit (source, destination);				
				
			} else {
				
				// With CapFPS off the pass runs every frame. With it on, frames between Update's
				// ticks reuse the last pixelated image.
				if (_do || !CapFPS) {
				// Applies the shader pass 0 to the source into the temporary rendertexture
				Graphics.Blit (source, pixelatedTexture, reductionMaterial);
					
					_do = false;
				}
				// Blit the RenderTexture
				Graphics.Blit (pixelatedTexture, destination);	
			}
			
			
		}
	}
