using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The singletons and the stand-in's loop are static: one test at a time, each on a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the scene that the start builds with the start's own commands.</summary>
public abstract class Play
{
    /// <summary>What Debug.Log printed.</summary>
    protected readonly StringWriter log = new StringWriter();

    protected Play()
    {
        Console.SetOut(log);
        Scene.Load();
    }

    protected static string Do(params string[] commands)
    {
        var view = "";
        foreach (var command in commands) view = Commands.Run(command);
        return view;
    }

    /// <summary>Play, then a click past level 1's narrative: the Soldier's turn.</summary>
    protected static string Battle() => Do("press Play", "click");

    /// <summary>The Soldier walks to (2,1) and both players wait: an Enemy comes to (3,1) and hits it.</summary>
    protected static string Approach() => Do("press Move", "click 2 1", "press Wait", "press Wait");

    protected static BattleManager Game => BattleManager.Instance;

    protected static Unit UnitAt(int x, int y) => Game.units.Single(u => u.currentTile && u.currentTile.gridPos == new Vector2Int(x, y));

    protected static Unit Named(string name) => Game.units.First(u => u.unitClassData.name == name);

    protected static GridTile Tile(int x, int y) => BattleGrid.Instance.GetTile(new Vector2Int(x, y));

    protected static Color ColorAt(int x, int y) => Tile(x, y).GetComponent<SpriteRenderer>().color;

    /// <summary>Deals a unit its whole health through the game's damage path, then lets the frames run.</summary>
    protected static string Kill(Unit unit)
    {
        unit.TakeDamage(unit.currentHealth);
        return Do("");
    }
}
