/*
 * Image effect that blits the camera image through the bleach bypass shader, passing Amount as the
 * shader's _Amount blend factor.
 */
using UnityEngine;

namespace Colorful
{
	/// <summary>
	/// Simulate a bleach bypass effect by desaturating the picture and increasing the contrast.
	/// </summary>
	[ExecuteInEditMode]
	[AddComponentMenu("Colorful FX/Color Correction/Bleach Bypass")]
	[HelpURLAttribute("http://docs.example/colorful/doc/color-correction/bleach-bypass.html")]
	public class BleachBypass : BaseEffect
	{
		[Tooltip("Blending factor."), Range(0f, 1f)]
		public float Amount = 1f;

		protected override void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			// When Amount is zero or less, the image is copied unchanged and no shader pass is
			// run.
			if (Amount <= 0f)
			{
				Graphics.Blit(source, destination);
				return;
			}

			Material.SetFloat("_Amount", Amount);
			Graphics.Blit(source, destination, Material);
		}

		protected override string GetShaderName()
		{
			return "Hidden/Colorful/Bleach Bypass";
		}
	}
}
