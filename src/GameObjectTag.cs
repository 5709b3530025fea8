/*
 * Registers this object under its tag with GUILayerHelper on start and removes it on destroy, when
 * that helper exists.
 */
using UnityEngine;

public class GameObjectTag : MonoBehaviour {
    public string tag = null;
    public void Start() {
        if(GUILayerHelper.Self != null)
            GUILayerHelper.Self.registerTag(tag, gameObject);
    }
    
    public void OnDestroy() {
        if(GUILayerHelper.Self != null)
            GUILayerHelper.Self.deregisterTag(tag, gameObject);
    }
}
