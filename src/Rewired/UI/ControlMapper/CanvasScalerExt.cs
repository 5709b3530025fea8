/*
 * Exposes the canvas scaler's protected Handle step so callers can rescale on demand.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Rewired.UI.ControlMapper {
    [AddComponentMenu("")]
    public class CanvasScalerExt : CanvasScaler {

        public void ForceRefresh() {
            this.Handle();
        }
    }

}
