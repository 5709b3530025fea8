/*
 * Full-screen TV vignette post effect. Each rendered frame is drawn through a hidden shader
 * material, with Size and Offset packed into one two-component vector parameter.
 */
using System;
using UnityEngine;

namespace Colorful
{
    [ExecuteInEditMode]
    [HelpURL("http://www.thomashourdel.com/colorful/doc/camera-effects/tv-vignette.html")]
    [AddComponentMenu("Colorful FX/Camera Effects/TV Vignette")]
    public class TVVignette : BaseEffect
    {
        protected override void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // Offset is kept to 0..1 in the inspector, so only a value of exactly 1 skips the
            // shader and copies the frame unchanged.
            if (Offset >= 1f)
            {
                Graphics.Blit(source, destination);

                return;
            }

            Material.SetVector("_Params", new Vector2(Size, Offset));
            Graphics.Blit(source, destination, Material);
        }

        protected override string GetShaderName()
        {
            return "Hidden/Colorful/TV Vignette";
        }


        /// <summary>
        /// Define the amount of vignette
        /// </summary>
        [Min(0f)]
        public float Size = 25f;

        /// <summary>
        /// Define the offset of the effect
        /// </summary>
        [Range(0f, 1f)]
        public float Offset = 0.2f;
    }
}
