/*
 * Two gizmo modes, Position at 0 as the default and Rotation at 1.
 */
namespace BelnoTec.Utils
{
    public enum GizmoMode
    {
        Position,
        Rotation
    }
}
