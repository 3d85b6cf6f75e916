/*
 * Level asset holding narrative text lines and the starting info for each unit in the battle.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "UnitClass", menuName = "ScriptableObjects/BattleLevelData", order = 1)]
public class BattleLevelData : ScriptableObject
{
    public List<string> narrativeStrings = new List<string>();
    public List<UnitStartInfo> levelUnitStartInfo = new List<UnitStartInfo>();
}
