/*
 * Has no behaviour: Start and Update are empty.
 */
using UnityEngine;

public class BeamBehaviour : MonoBehaviour {
    void Start () {  
    }

    void Update () {
    }
}
