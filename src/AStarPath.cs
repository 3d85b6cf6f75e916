/*
 * Carries one pathfinding result: waypoints, tiles walked, start and end tiles, and whether a path
 * was found.
 */
using System.Collections.Generic;
using UnityEngine;

public class AStarPath
{
    public List<Vector3> waypoints;
    public List<GridTile> tilePath;
    public GridTile startTile;
    public GridTile endTile;
    public bool pathSuccess;

    public AStarPath(GridTile startTile, List<Vector3> waypoints, List<GridTile> tilePath, bool pathSuccess)
    {
        this.waypoints = waypoints;
        this.tilePath = tilePath;
        this.pathSuccess = pathSuccess;
        this.startTile = startTile;
        // tilePath needs at least one tile, because the end tile is read from its last entry.
        endTile = tilePath[tilePath.Count - 1];
    }
    public AStarPath()
    {
    }
}
