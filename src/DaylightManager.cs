/*
 * Empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

internal class DaylightManager : MonoBehaviour {
}
