// Stand-in for Colorful FX (the camera image-effects plug-in): BaseEffect, the base of its effects,
// which makes the effect's material from the shader the effect names.
using UnityEngine;

namespace Colorful {

    public abstract class BaseEffect : MonoBehaviour {
        Material material;

        // Made on first use from the shader named by GetShaderName.
        protected Material Material {
            get {
                if (material == null)
                    material = new Material(Shader.Find(GetShaderName()));
                return material;
            }
        }

        protected abstract void OnRenderImage(RenderTexture source, RenderTexture destination);

        protected abstract string GetShaderName();
    }
}
