/*
 * Marks a button for the control mapper, adding nothing to UIElementInfo.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Rewired.UI.ControlMapper {
    [AddComponentMenu("")]
    public class ButtonInfo : UIElementInfo { }

}
