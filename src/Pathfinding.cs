/*
 * Grid search for units. FindPath runs A* between two tiles, GetMovementRange floods outward to
 * collect reachable tiles, and the two attack helpers combine those tiles with BattleGrid ranges.
 * Search state (gCost, hCost, parent) is written onto the GridTile objects themselves, so each
 * call overwrites values left by the previous one, and RetracePath depends on the parents from the
 * search that just ran. One instance lives across scene loads and is reached through Instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

public class Pathfinding : MonoBehaviour
{
    public static Pathfinding Instance;
    public BattleGrid battleGrid;

    private void Awake()
    {
        // Check if an instance already exists
        if (Instance != null)
        {
            // If an instance already exists and it's not this one, destroy this one
            Destroy(gameObject);
            return;
        }
        else
        {
            // If no instance exists, set this instance as the instance
            Instance = this;
            // Keep this instance alive across scene loads
            DontDestroyOnLoad(gameObject);
        }

    }

    /// <summary>
    /// The open set is a plain list scanned each pass for the lowest fCost, with ties going to the
    /// lower hCost. Unwalkable, occupied and closed tiles are never expanded, so an occupied target
    /// is never reached. In that case the path from the parameterless AStarPath constructor is
    /// returned and "Path Not Found" is logged.
    /// </summary>
    public AStarPath FindPath(GridTile startTile, GridTile targetTile)
    {
        AStarPath path = new AStarPath();

        List<GridTile> openSet = new List<GridTile>();
        HashSet<GridTile> closedSet = new HashSet<GridTile>();

        openSet.Add(startTile);

        while (openSet.Count > 0)
        {
            GridTile currentTile = openSet[0];
            for (int i = 1; i < openSet.Count; i++)
            {
                if (openSet[i].fCost < currentTile.fCost || openSet[i].fCost == currentTile.fCost && openSet[i].hCost < currentTile.hCost)
                {
                    currentTile = openSet[i];
                }
            }

            openSet.Remove(currentTile);
            closedSet.Add(currentTile);

            if (currentTile == targetTile)
            {
                //Create the path to return
                path = RetracePath(startTile, targetTile);
                break;
            }

            foreach (GridTile neighbour in battleGrid.GetNeighbours(currentTile))
            {
                if (!neighbour.isWalkable || neighbour.isOccupied || closedSet.Contains(neighbour))
                {
                    continue;
                }

                // Each step adds the Manhattan distance between the two tiles to the current
                // tile's gCost.
                int newMovementCostToNeighbour = currentTile.gCost + GetDistance(currentTile, neighbour);
                if (newMovementCostToNeighbour < neighbour.gCost || !openSet.Contains(neighbour))
                {
                    neighbour.gCost = newMovementCostToNeighbour;
                    neighbour.hCost = GetDistance(neighbour, targetTile);
                    neighbour.parent = currentTile;

                    if (!openSet.Contains(neighbour))
                    {
                        openSet.Add(neighbour);
                    }
                }
            }
        }

        if (path.pathSuccess)
        {
            return path;
        }
        else
        {
            Debug.Log("Path Not Found");
            return path;
        }
    }

    /// <summary>
    /// Collects the tiles reachable within movementRange steps of cost 1, including the start tile.
    /// For example, with range 2 along an open corridor, tiles at 0, 1 and 2 steps are returned,
    /// and the check below rejects the tile at 3 steps. Unwalkable and occupied tiles block
    /// movement as in FindPath.
    /// </summary>
    public List<GridTile> GetMovementRange(GridTile startTile, int movementRange)
    {
        List<GridTile> openSet = new List<GridTile>();
        List<GridTile> movementRangeTiles = new List<GridTile>();
        HashSet<GridTile> attackerRange = new HashSet<GridTile>();

        // The start must cost 0 so that neighbour costs count steps from here.
        startTile.gCost = 0;
        openSet.Add(battleGrid.grid[startTile.gridPos.x, startTile.gridPos.y]);

        while (openSet.Count > 0)
        {
            GridTile currentTile = openSet[0];
            for (int i = 1; i < openSet.Count; i++)
            {
                if (currentTile.isWalkable && !currentTile.isOccupied && currentTile.gCost < movementRange)
                {
                    currentTile = openSet[i];
                }
            }

            openSet.Remove(currentTile);
            if (!movementRangeTiles.Contains(currentTile))
            {
                movementRangeTiles.Add(currentTile);
            }

            foreach (GridTile neighbour in battleGrid.GetNeighbours(currentTile))
            {
                if (!neighbour.isWalkable || neighbour.isOccupied)
                {
                    continue;
                }

                int newMovementCostToNeighbour = currentTile.gCost + 1;
                if (newMovementCostToNeighbour > movementRange)
                {
                    if (!attackerRange.Contains(neighbour))
                    {
                        attackerRange.Add(neighbour);
                    }
                    continue;
                }

                // A tile already in the result is revisited only if this route reaches it in fewer
                // steps.
                if (movementRangeTiles.Contains(neighbour) && newMovementCostToNeighbour >= neighbour.gCost)
                {
                    continue;
                }

                if (newMovementCostToNeighbour < neighbour.gCost || !openSet.Contains(neighbour))
                {
                    neighbour.gCost = newMovementCostToNeighbour;
                    neighbour.parent = currentTile;

                    if (!openSet.Contains(neighbour))
                    {
                        openSet.Add(neighbour);
                    }
                }
            }
        }

        return movementRangeTiles;
    }

    /// <summary>
    /// Union of the attack ranges around each reachable tile; the HashSet drops tiles covered from
    /// more than one position.
    /// </summary>
    public HashSet<GridTile> GetTilesInAttackRange(List<GridTile> movementRange, int attackRange)
    {
        HashSet<GridTile> results = new HashSet<GridTile>();

        foreach (var tile in movementRange)
        {
            HashSet<GridTile> tilesInRange = BattleGrid.Instance.GetTilesInRange(tile, attackRange);
            results.UnionWith(tilesInRange);
        }

        return results;
    }

    /// <summary>
    /// Keeps the reachable tiles that lie inside attackRange of the target, in movementRange order.
    /// </summary>
    public List<GridTile> GetPossibleTilesToAttackFrom(GridTile tileToAttack, List<GridTile> movementRange, int attackRange)
    {
        List<GridTile> results = new List<GridTile>();

        var attackRangeTiles = BattleGrid.Instance.GetTilesInRange(tileToAttack, attackRange);

        foreach (var tile in movementRange)
        {
            if (attackRangeTiles.Contains(tile))
            {
                results.Add(tile);
            }
        }
        
        return results;
    }


    /// <summary>
    /// Walks parent links back from the end tile, adds the start, then reverses so the list runs
    /// from start to end.
    /// </summary>
    AStarPath RetracePath(GridTile startTile, GridTile endTile)
    {
        List<GridTile> newPath = new List<GridTile>();
        List<Vector3> newWaypoints = new List<Vector3>();

        GridTile currentTile = endTile;

        while (currentTile != startTile)
        {
            newPath.Add(currentTile);
            currentTile = currentTile.parent;
        }

        newPath.Add(currentTile);
        newPath.Reverse();

        newWaypoints = SimplifyPath(newPath);
        return new AStarPath(startTile, newWaypoints, newPath, true);
    }

    /// <summary>
    /// Keeps only the tiles where the direction of travel changes, plus the last tile. For example,
    /// with (0,0),(1,0),(2,0),(2,1) the direction stays (-1,0) until the third step turns to
    /// (0,-1), so the waypoints are the positions of (2,0) and (2,1). A one-tile path yields just
    /// that tile.
    /// </summary>
    List<Vector3> SimplifyPath(List<GridTile> path)
    {
        List<Vector3> waypoints = new List<Vector3>();

        Vector2 previousDirection = Vector2.zero;

        for (int i = 1; i <= path.Count; i++)
        {
            //Handle when reach the end tile
            if (i == path.Count)
            {
                waypoints.Add(path[i - 1].transform.position);
                break;
            }

            Vector2 directionNew = new Vector2(path[i - 1].gridPos.x - path[i].gridPos.x, path[i - 1].gridPos.y - path[i].gridPos.y);

            // Seeding previousDirection with the first step stops the start tile from counting as
            // a turn.
            if (i == 1)
            {
                previousDirection = directionNew;
            }
                
            if (directionNew != previousDirection)
            {
                waypoints.Add(path[i - 1].transform.position);
            }

            previousDirection = directionNew;
        }

        return waypoints;
    }

    /// <summary>
    /// Manhattan distance: for example, (1,2) to (4,0) gives 3 + 2 = 5.
    /// </summary>
    int GetDistance(GridTile tileA, GridTile tileB)
    {
        return Mathf.Abs(tileA.gridPos.x - tileB.gridPos.x) + Mathf.Abs(tileA.gridPos.y - tileB.gridPos.y);
    }

    
}
