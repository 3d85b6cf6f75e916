/*
 * Holds the five action buttons whose interactable flags BattleManager sets whenever it builds the
 * menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActionsMenu : MonoBehaviour
{
    public Button moveButton;
    public Button attackButton;
    public Button waitButton;
    public Button skillsButton;
    public Button braveButton;
}
