using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Raises onDown and onUp with its game object when a pointer goes down or up on it.
/// </summary>
public class WEventTriggerListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Action<GameObject> onDown;
    public Action<GameObject> onUp;

    /// <summary>
    /// The listener on the object, added if it has none.
    /// </summary>
    public static WEventTriggerListener Get(GameObject go)
    {
        WEventTriggerListener listener = go.GetComponent<WEventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<WEventTriggerListener>();
        }
        return listener;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null)
        {
            onDown(gameObject);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null)
        {
            onUp(gameObject);
        }
    }
}
