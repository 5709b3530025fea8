using UnityEngine;

/// <summary>
/// rayOrigin is set in the inspector; this component has no behaviour of its own.
/// </summary>
public class BucaTiles : MonoBehaviour {

    public Transform rayOrigin;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
