/*
 * Component holding a nullable unsigned id, which stays null until something assigns it.
 */
using UnityEngine;

public class SceneObject : MonoBehaviour {
    public uint? sceneId;
}
