/*
 * Each frame points this object's forward along the root NPCController's target direction, finding
 * the controller lazily and skipping that first frame.
 */
using UnityEngine;

public class LookNPCControllerTarget : MonoBehaviour {

    NPCController controller;

	void Update () {
        if (controller == null)
        {
            controller = SceneManager.GetRootGameObject(transform).GetComponent<NPCController>();
            return;
        }

            transform.forward = controller.target.getDirection();
    }
}
