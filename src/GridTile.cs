using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// One square of the battle grid. Pathfinding keeps its search costs and parent link on the tile,
/// and hovering the tile raises onMouseOver with the tile itself.
/// </summary>
public class GridTile : MonoBehaviour
{
    public Vector2Int gridPos;
    public bool isWalkable = true;
    public bool isOccupied;
    public int gCost;
    public int hCost;
    public int fCost { get { return gCost + hCost; } }
    public GridTile parent;
    public UnityEvent<GridTile> onMouseOver = new UnityEvent<GridTile>();

    public void SetColor(Color color)
    {
        GetComponent<SpriteRenderer>().color = color;
    }

    public void ResetPathfindValues()
    {
        gCost = 0;
        hCost = 0;
        parent = null;
    }

    private void OnMouseOver()
    {
        onMouseOver.Invoke(this);
    }
}
