/*
 * Publishes the most recently awakened instance and its Camera through static fields and marks
 * that one exists.
 */
using UnityEngine;

public class EditorCamera : MonoBehaviour
{
    public static bool singletonExists;
    public static EditorCamera Self;
    public static Camera SelfCam;

    private void Awake()
    {
        Self = this;
        SelfCam = Self.GetComponent<Camera>();
        singletonExists = true;
    }
}
