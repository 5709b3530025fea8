/*
 * Sets the Animator's "enabled" bool to true each time the object is enabled.
 */
using UnityEngine;

public class AutoigniteFlame : MonoBehaviour {
    void OnEnable() {
        GetComponent<Animator>().SetBool("enabled", true);
    }
}
