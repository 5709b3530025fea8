/*
 * Holds the occluder objects of a door filler prefab and has no logic of its own.
 */
using UnityEngine;

public class DoorFillerBehaviour : MonoBehaviour {
    public GameObject[] occluders;
}
