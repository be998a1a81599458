/*
 * Gives its object a pointer-down handler with an empty body, so a press triggers nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ClickCatcher : MonoBehaviour, IPointerDownHandler {

    public void OnPointerDown(PointerEventData eventData)
    {
    }
}
