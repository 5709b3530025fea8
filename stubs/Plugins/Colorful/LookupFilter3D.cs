// Stand-in for Colorful FX (the camera image-effects plug-in): LookupFilter3D, colour grading through a
// lookup texture, and Vintage, whose filter list the game's VintageFast uses.
using UnityEngine;

namespace Colorful {

    public class LookupFilter3D : BaseEffect {
        public Texture2D LookupTexture;

        // Without a lookup texture the picture passes through unchanged.
        protected override void OnRenderImage(RenderTexture source, RenderTexture destination) {
            if (LookupTexture == null) {
                Graphics.Blit(source, destination);
                return;
            }
            Material.SetTexture("_LookupTex", LookupTexture);
            Graphics.Blit(source, destination, Material);
        }

        protected override string GetShaderName() {
            return "Hidden/Colorful/Lookup Filter 3D";
        }
    }

    public class Vintage : LookupFilter3D {
        public enum InstragramFilter {
            Original,
        }
    }
}
