using UnityEngine;

public static class Vector3Extension {

    /// <summary>
    /// Moves the point down to the grid line at or below it on each axis: floor((v - offset) /
    /// cellWidth) * cellWidth + offset. Only the axes whose mask component is not 0 are snapped
    /// (all of them without a mask). Add half a cell first to snap to the nearest line instead.
    /// </summary>
    public static Vector3 SnapToGrid(this Vector3 v, float cellWidth, Vector3 offset = default(Vector3), Vector3? mask = null) {
        if (cellWidth <= 0f) {
            return v;
        }
        for (int i = 0; i < 3; i++) {
            if (mask.HasValue && mask.Value[i] == 0f) {
                continue;
            }
            // The small bias keeps a point already on a line (e.g. 0.3 on a 0.1 grid, which
            // divides to 2.9999...) on that line.
            v[i] = Mathf.Floor((v[i] - offset[i]) / cellWidth + 0.0001f) * cellWidth + offset[i];
        }
        return v;
    }
}
