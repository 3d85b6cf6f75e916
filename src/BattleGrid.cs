/*
 * Builds the rectangular battle grid of tile objects and answers neighbour and range queries on
 * it. InstantiateNewGrid spawns tiles into the serialized flat array. Awake, or the first GetTile
 * on an empty grid, rebuilds the two-dimensional grid from that array. GetNeighbours and
 * GetTilesInRange read only the two-dimensional grid, so that rebuild must have run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleGrid : MonoBehaviour
{
    public static BattleGrid Instance;
    public Vector2Int gridSize;
    /// <summary>
    /// Indexed [x, y]; it starts empty and is filled from flattenedGrid, since Unity does not
    /// serialize multidimensional arrays.
    /// </summary>
    public GridTile[,] grid = new GridTile[0, 0];

    public float scale;
    public float tileSpacing;
    public GridTile[] flattenedGrid;
    public GameObject tilePrefab;

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        UnflattenGridArray();
    }

    public void InstantiateNewGrid()
    {
        DestroyGrid();
        flattenedGrid = new GridTile[gridSize.x * gridSize.y];
        for (int x = 0; x < gridSize.x; x++)
        {
            for (int y = 0; y < gridSize.y; y++)
            {
                // Grid x runs along world X and grid y along world Z, one step of scale +
                // tileSpacing apart. With scale 1 and spacing 0.1, tile (2, 3) sits 2.2 and 3.3
                // from this object, at world height 0.
                var tile = Instantiate(tilePrefab, new Vector3(transform.position.x + (scale + tileSpacing) * x, 0, transform.position.z + (scale + tileSpacing) * y), tilePrefab.transform.rotation);
                tile.transform.SetParent(transform);
                GridTile gridTile = tile.GetComponent<GridTile>();
                gridTile.gridPos = new Vector2Int(x, y);
                // Row-major index y * width + x: with gridSize (4, 3), tile (2, 1) lands at index
                // 6. UnflattenGridArray later places each tile back by its gridPos.
                flattenedGrid[gridTile.gridPos.y * gridSize.x + gridTile.gridPos.x] = gridTile;
            }
        }
    }

    void DestroyGrid()
    {
        if (flattenedGrid != null)
        {
            foreach (var tile in flattenedGrid)
            {
                if (tile != null)
                {
                    DestroyImmediate(tile.gameObject);
                }
            }
            flattenedGrid = new GridTile[0];
        }
    }

    void UnflattenGridArray()
    {
        grid = new GridTile[gridSize.x, gridSize.y];
        foreach (var tile in flattenedGrid)
        {
            grid[tile.gridPos.x, tile.gridPos.y] = tile;
        }
    }

    public List<GridTile> GetNeighbours(GridTile tile)
    {
        List<GridTile> neighbours = new List<GridTile>();
        for (int x = -1; x <= 1; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                // Keeps only the four orthogonal offsets, because the centre and the diagonals
                // have equal absolute x and y. Edge tiles therefore get three neighbours and
                // corners get two.
                if (Mathf.Abs(x) != Mathf.Abs(y))
                {
                    int checkX = tile.gridPos.x + x;
                    int checkY = tile.gridPos.y + y;

                    if (checkX >= 0 && checkX < gridSize.x && checkY >= 0 && checkY < gridSize.y)
                    {
                        neighbours.Add(grid[checkX, checkY]);
                    }
                }

            }
        }
        return neighbours;
    }

    public GridTile GetTile(Vector2Int pos)
    {
        if (grid.Length == 0)
        {
            UnflattenGridArray();
        }
        return grid[pos.x, pos.y];
    }

    public HashSet<GridTile> GetTilesInRange(GridTile tile, int range)
    {
        HashSet<GridTile> tilesInRange = new HashSet<GridTile>();
        tilesInRange.Add(tile);

        // Each pass adds the orthogonal neighbours of everything found so far, so the set grows in
        // Manhattan-distance rings. Range 0 is the tile alone, and range 2 is up to 13 tiles;
        // occupancy is ignored.
        for (int i = 0; i < range; i++)
        {
            // Neighbours are gathered in a separate list because the set cannot change while it is
            // being enumerated.
            List<GridTile> neighbours = new List<GridTile>();
            foreach (var neighbourTile in tilesInRange)
            {
                neighbours.AddRange(GetNeighbours(neighbourTile));
            }
            tilesInRange.UnionWith(neighbours);
        }

        return tilesInRange;
    }

}
