/*
 * Keeps one lasting panel controller. ShowPanel and ShowEnemyPanel switch panels on and off, and
 * the enemy panel is filled from a unit before it is shown. IsMouseOverUI polls the
 * OnPointerOverUI children.
 */
using UnityEngine;

/// <summary>
/// Shows and hides the battle panels. The action and brave panels replace each other; the enemy
/// panel shows one unit's info beside them.
/// </summary>
public class MenuManager : MonoBehaviour
{
    public static MenuManager Instance;
    public GameObject actionPanel;
    public GameObject bravePanel;
    public GameObject enemyPanel;
    public bool isHidden = true;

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

    public void ShowPanel(GameObject panel, bool hide = false)
    {
        if (hide)
        {
            panel.SetActive(false);
            return;
        }
        // Any other panel, such as enemyPanel, turns both of these off and leaves itself as it
        // was.
        actionPanel.SetActive(panel == actionPanel);
        bravePanel.SetActive(panel == bravePanel);
    }

    /// <summary>
    /// hide defaults to true, so passing only a unit hides the panel; the unit is read only when
    /// showing.
    /// </summary>
    public void ShowEnemyPanel(Unit unit, bool hide = true)
    {
        if (!hide)
        {
            enemyPanel.GetComponent<EnemyMenu>().MakeEnemyMenu(unit);
        }
        enemyPanel.SetActive(!hide);
        isHidden = hide;
    }

    public bool IsMouseOverUI()
    {
        // Passing true includes inactive children, whose flags still count.
        foreach (var element in GetComponentsInChildren<OnPointerOverUI>(true))
        {
            if (element.pointerIsOverElement)
            {
                return true;
            }
        }
        return false;
    }
}
