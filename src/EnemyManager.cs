using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays an enemy's turn: it attacks a player unit it can reach this turn, or else walks toward the
/// nearest one.
/// </summary>
public class EnemyManager : MonoBehaviour
{
    public float thinkTime = 0.5f;

    public void StartTurn(Unit enemy)
    {
        StartCoroutine(PlayTurn(enemy));
    }

    IEnumerator PlayTurn(Unit enemy)
    {
        yield return new WaitForSeconds(thinkTime);

        var pathfinding = Pathfinding.Instance;
        var battle = BattleManager.Instance;
        List<GridTile> movementRange = pathfinding.GetMovementRange(enemy.currentTile, enemy.movementStat);
        HashSet<GridTile> reach = pathfinding.GetTilesInAttackRange(movementRange, enemy.attackRange);

        Unit target = null;
        GridTile destination = null;
        foreach (var unit in battle.units)
        {
            if (unit.isEnemy || !unit.IsAlive || !reach.Contains(unit.currentTile))
            {
                continue;
            }
            var attackFrom = pathfinding.GetPossibleTilesToAttackFrom(unit.currentTile, movementRange, enemy.attackRange);
            if (attackFrom.Count > 0)
            {
                target = unit;
                destination = attackFrom[0];
                break;
            }
        }

        if (target == null)
        {
            // Nothing in reach: the tile in range closest to the nearest player unit.
            Unit nearest = null;
            foreach (var unit in battle.units)
            {
                if (!unit.isEnemy && unit.IsAlive && (nearest == null || Distance(enemy.currentTile, unit.currentTile) < Distance(enemy.currentTile, nearest.currentTile)))
                {
                    nearest = unit;
                }
            }
            foreach (var tile in movementRange)
            {
                if (destination == null || Distance(tile, nearest.currentTile) < Distance(destination, nearest.currentTile))
                {
                    destination = tile;
                }
            }
        }

        if (destination != enemy.currentTile)
        {
            enemy.MoveUnit(destination);
            while (enemy.currentTile != destination)
            {
                yield return null;
            }
        }

        if (target != null)
        {
            // IsAttackSpaces fills the lists that DoAttack reads the target from; the attack ends the turn.
            battle.IsAttackSpaces();
            battle.DoAttack(target.currentTile);
        }
        else
        {
            battle.NewTurn();
        }
    }

    int Distance(GridTile a, GridTile b)
    {
        return Mathf.Abs(a.gridPos.x - b.gridPos.x) + Mathf.Abs(a.gridPos.y - b.gridPos.y);
    }
}
