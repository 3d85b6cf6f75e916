/*
 * Checks the rules that the features rest on by driving the managers directly after Battle has
 * reached the Soldier's turn. The tests set tiles, health or the pool by hand and then read the
 * result back. Pathfinding.FindPath, GetMovementRange and the HUD refresh are called directly,
 * while heal, brave and rewind go through Play's commands.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on, where a fault would hide behind a working job.</summary>
public class RuleTests : Play
{
    /// <summary>
    /// Maps a path's tiles to their grid cells so they can be compared with Vector2Int values.
    /// </summary>
    static Vector2Int[] Cells(AStarPath path) => path.tilePath.Select(t => t.gridPos).ToArray();

    [Fact]
    public void AStar_GoesAroundUnwalkableAndOccupiedTilesAndNeverOntoAnOccupiedOne()
    {
        Battle();
        var pathfinding = Pathfinding.Instance;
        // (2,2) lies between the two tiles and cannot be walked, so the path bends around it and
        // is longer than the straight line.
        var around = pathfinding.FindPath(Tile(1, 2), Tile(3, 2));
        Assert.True(around.pathSuccess);
        Assert.Equal(5, around.tilePath.Count);
        Assert.DoesNotContain(new Vector2Int(2, 2), Cells(around));

        // Occupying (1,1) closes the shorter way around, so the path grows from 5 tiles to 7.
        Tile(1, 1).isOccupied = true;
        var detour = pathfinding.FindPath(Tile(1, 2), Tile(3, 2));
        Assert.Equal(7, detour.tilePath.Count);
        Assert.DoesNotContain(new Vector2Int(1, 1), Cells(detour));

        // The Doctor stands on (0,1), so a path ending there fails even though the tile is close.
        Assert.False(pathfinding.FindPath(Tile(1, 0), Tile(0, 1)).pathSuccess);
    }

    [Fact]
    public void AStar_WaypointsAreTheTurnsAndTheEnd()
    {
        Battle();
        Tile(1, 1).isWalkable = false;
        var path = Pathfinding.Instance.FindPath(Tile(0, 0), Tile(2, 1));
        // With (1,1) blocked, the route runs along row 0 and then turns up. Only the corner (2,0)
        // and the end become waypoints, while the start and straight steps are left out.
        Assert.Equal(new[] { Tile(2, 0).transform.position, Tile(2, 1).transform.position }, path.waypoints);
    }

    [Fact]
    public void MovementRange_EndsAtTheStatCountingStepsAroundWalls()
    {
        Battle();
        // A cost that an earlier search left on the start tile does not shrink the range.
        Tile(1, 2).gCost = 4;
        // (2,1) and (1,4) are two steps from (1,2). (3,2) is also two cells away, but the block at
        // (2,2) makes it longer. (0,1) holds the Doctor, and (2,0) is three steps away.
        var range = Pathfinding.Instance.GetMovementRange(Tile(1, 2), 2);
        Assert.Equal(range.Distinct().Count(), range.Count);
        Assert.Contains(Tile(2, 1), range);
        Assert.Contains(Tile(1, 4), range);
        Assert.DoesNotContain(Tile(3, 2), range);
        Assert.DoesNotContain(Tile(0, 1), range);
        Assert.DoesNotContain(Tile(2, 0), range);
    }

    [Fact]
    public void Heal_IsCappedAtTheMaximum()
    {
        Battle();
        Approach();
        // On the Doctor's turn, the Soldier at 24 would reach 34 with a heal of 10, but stops at
        // its 30.
        Do("press Wait", "press Move", "click 1 1", "press Skills", "click 2 1");
        Assert.Contains("Currently, 30 / 30 HP", log.ToString());
    }

    [Theory]
    [InlineData(2, 2)]
    [InlineData(5, 3)]
    public void Brave_IsCappedAtThePoolAndAtThree(int pool, int most)
    {
        Battle();
        PlayerManger.Instance.braveResource = pool;
        Do("press Brave", "press +", "press +", "press +", "press +");
        Assert.Equal(most, Game.currentUnit.braveNum);
        Do("press -", "press -", "press -", "press -");
        Assert.Equal(0, Game.currentUnit.braveNum);
    }

    /// <summary>
    /// Against the Soldier's 30 maximum, these are fractions of 0.27, 0.40 and 0.50, with the
    /// colour thresholds lying between them.
    /// </summary>
    [Theory]
    [InlineData(8, "red")]
    [InlineData(12, "yellow")]
    [InlineData(15, "green")]
    public void HpBar_ColourThresholds(int health, string colour)
    {
        Battle();
        Game.currentUnit.currentHealth = health;
        Game.UpdateCurrentUnitInfoUI();
        Assert.Contains("HP Bar: " + colour, Do(""));
    }

    [Fact]
    public void TurnOrder_SkipsADeadUnit()
    {
        Battle();
        var view = Kill(Named("Doctor"));
        Assert.Same(Named("Soldier"), Game.currentUnit);
        Assert.Equal(2, PlayerManger.Instance.totalCycles);
        Assert.DoesNotContain("Icon: Doctor", view);
    }

    [Fact]
    public void Rewind_IsRefusedWithAnEmptyPool()
    {
        Battle();
        PlayerManger.Instance.braveResource = 0;
        // With an empty pool, Rewind leaves the Soldier where it walked and the pool stays at 0.
        Do("press Move", "click 2 1", "press Rewind");
        Assert.Same(Named("Soldier"), UnitAt(2, 1));
        Assert.Equal(0, PlayerManger.Instance.braveResource);
    }
}
