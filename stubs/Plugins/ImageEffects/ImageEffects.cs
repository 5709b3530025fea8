// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects): ImageEffectBase,
// which gives its effect a material made from the effect's shader, and the effects the camera holds.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects {

    public class ImageEffectBase : MonoBehaviour {
        public Shader shader;

        Material m_Material;

        // Made on first use from shader.
        protected Material material {
            get {
                if (m_Material == null)
                    m_Material = new Material(shader);
                return m_Material;
            }
        }
    }

    public class VignetteAndChromaticAberration : MonoBehaviour { }

    public class NoiseAndScratches : MonoBehaviour { }

    public class BlurOptimized : MonoBehaviour { }

    public class Fisheye : MonoBehaviour { }
}
