/*
 * Tracks whether the pointer is over this UI element through EventSystem enter and exit callbacks,
 * exposing the result as pointerIsOverElement.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OnPointerOverUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public bool pointerIsOverElement = false;

    public void OnPointerEnter(PointerEventData eventData)
    {
        pointerIsOverElement = true;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        pointerIsOverElement = false;
    }
}
