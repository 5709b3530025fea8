/*
 * Vintage colour grading through a 3D lookup table: the selected filter picks a lookup texture
 * from Resources, and the base class applies it to each frame.
 */
using UnityEngine;

namespace Colorful
{
    [ExecuteInEditMode]
    [HelpURL("http://www.thomashourdel.com/colorful/doc/color-correction/vintage-fast.html")]
    [AddComponentMenu("Colorful FX/Color Correction/Vintage")]
    public class VintageFast : LookupFilter3D
    {
        public Vintage.InstragramFilter Filter;
        protected Vintage.InstragramFilter m_CurrentFilter;

        protected override void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // The texture is reloaded only when the selection differs from the one seen last
            // frame.
            if (Filter != m_CurrentFilter)
            {
                m_CurrentFilter = Filter;

                // Original clears the lookup texture; any other value loads the texture named
                // after that enum member.
                if (Filter == Vintage.InstragramFilter.Original)
                {
                    LookupTexture = null;
                }
                else
                {
                    LookupTexture = Resources.Load<Texture2D>("InstagramFast/" + Filter);
                }
            }

            base.OnRenderImage(source, destination);
        }
    }
}
