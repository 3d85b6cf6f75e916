using UnityEngine;

/// <summary>
/// One unit of a level: its class and the grid tile it starts on.
/// </summary>
[System.Serializable]
public class UnitStartInfo
{
    public UnitClassData unitClass;
    public Vector2Int gridStartPos;
}
