/*
 * Trail point carrying its convergence curve and height above convergence.
 */
using UnityEngine;

public class EvilTrailPoint : MonoBehaviour
{
    public AnimationCurve convergenceCurve;
    public float deltaY;
}
