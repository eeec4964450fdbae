/*
 * Receives pointer-down events from the EventSystem but does nothing with them.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class NativeAdClickHandler : MonoBehaviour, IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        
    }
}
