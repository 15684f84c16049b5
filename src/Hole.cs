/*
 * Keeps a hole's cup transform, radius and spawn points. GolfPlayer reads these to place balls and
 * to decide whether a resting ball is in the cup.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>A built hole: the cup and the players' spawn points.</summary>
public class Hole : MonoBehaviour
{
    [SerializeField] Transform holeTrans;

    public int Id { get; set; }
    public float Radius { get; set; }
    public List<Vector3> SpawnPoints { get; set; } = new List<Vector3>();

    public Transform GetHoleTrans()
    {
        return holeTrans;
    }

    public Vector3 GetSpawnPoint(int startPosition)
    {
        // The index is clamped to the list. With 3 spawn points, 5 gives the last point and -1 the
        // first. At least one spawn point is needed.
        return SpawnPoints[Mathf.Clamp(startPosition, 0, SpawnPoints.Count - 1)];
    }
}
