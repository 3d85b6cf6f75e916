using TMPro;
using UnityEngine;

/// <summary>
/// The enemy panel: the class name and health of the unit it is made for.
/// </summary>
public class EnemyMenu : MonoBehaviour
{
    public TextMeshProUGUI unitName;
    public TextMeshProUGUI unitHealth;

    public void MakeEnemyMenu(Unit unit)
    {
        unitName.text = unit.unitClassData.name;
        unitHealth.text = unit.currentHealth + " / " + unit.maxHealth;
    }
}
