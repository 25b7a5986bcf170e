using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Waypoints on the isometric grid: moves go along the street axis (slope 1 / XY_RATIO) or across
/// it (slope -1 / XY_RATIO), never straight. Each path ends at its target.
/// </summary>
public static class PathHelper
{
    /// <summary>
    /// Along the sidewalk, then across to the target.
    /// </summary>
    public static List<Vector3> GetSidewalkPath(Vector3 from, Vector3 to)
    {
        return new List<Vector3> { from + GetAlongStreet(to - from), to };
    }

    /// <summary>
    /// Halfway across, along the street, then the rest of the way across to the target. The second
    /// point is the street's middle, where the cat's pause (index 2 reached) starts.
    /// </summary>
    public static List<Vector3> GetCatPath(Vector3 from, Vector3 to)
    {
        Vector3 along = GetAlongStreet(to - from);
        Vector3 halfAcross = (to - from - along) / 2f;

        return new List<Vector3> { from + halfAcross, from + halfAcross + along / 2f, from + halfAcross + along, to };
    }

    /// <summary>
    /// Part of a move that runs along the street axis (XY_RATIO, 1); the rest runs across it
    /// (-XY_RATIO, 1).
    /// </summary>
    private static Vector3 GetAlongStreet(Vector3 move)
    {
        float along = (move.y + move.x / GameParameters.XY_RATIO) / 2f;
        return new Vector3(along * GameParameters.XY_RATIO, along, 0f);
    }
}
