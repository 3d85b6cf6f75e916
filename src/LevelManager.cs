using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the levels and builds each battle: one unit per UnitStartInfo of the level, handed to the
/// BattleManager. A completed level moves currentLevel on to the next one.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public static LevelManager Instance;
    public List<BattleLevelData> levels = new List<BattleLevelData>();
    public int currentLevel;
    public Unit unitPrefab;

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        BattleManager.Instance.onLevelComplete.AddListener(() => currentLevel++);
    }

    public void LoadLevel(int level)
    {
        var battle = BattleManager.Instance;
        // The last battle's units are removed and their tiles freed.
        foreach (var unit in battle.units)
        {
            if (unit.currentTile)
            {
                unit.currentTile.isOccupied = false;
            }
            Destroy(unit.gameObject);
        }
        battle.units = new List<Unit>();

        foreach (var info in levels[level].levelUnitStartInfo)
        {
            var unit = Instantiate(unitPrefab);
            unit.unitClassData = info.unitClass;
            unit.gridStartPos = info.gridStartPos;
            unit.LoadUnitClassData(info.unitClass);
            unit.ResetPlayerUnit();
            battle.units.Add(unit);
        }
        battle.currentUnit = null;
        battle.currentUnitTurn = 0;
        battle.SortUnitInitiative();
        battle.NewTurn();
    }

    public void ResetLevelManager()
    {
        currentLevel = 0;
    }
}
