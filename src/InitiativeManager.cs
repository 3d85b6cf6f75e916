using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The initiative bar: one icon per unit of BattleManager.units, shown in turn order.
/// </summary>
public class InitiativeManager : MonoBehaviour
{
    public GameObject iconPrefab;
    private List<GameObject> icons = new List<GameObject>();

    public void CreateIcons()
    {
        foreach (var icon in icons)
        {
            Destroy(icon);
        }
        icons.Clear();
        foreach (var unit in BattleManager.Instance.units)
        {
            var icon = Instantiate(iconPrefab);
            icon.transform.SetParent(transform);
            icon.GetComponent<TextMeshProUGUI>().text = unit.unitClassData.name;
            icons.Add(icon);
        }
    }

    /// <summary>
    /// Orders the icons from the unit at index turn onwards, wrapping round; dead units are hidden.
    /// </summary>
    public void UpdateInitiativeOrder(int turn)
    {
        var units = BattleManager.Instance.units;
        for (int i = 0; i < units.Count; i++)
        {
            int index = (turn + i) % units.Count;
            icons[index].SetActive(units[index].IsAlive);
            icons[index].transform.SetSiblingIndex(i);
        }
    }
}
