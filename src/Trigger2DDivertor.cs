using System;
using UnityEngine;

/// <summary>
/// Forwards the engine's trigger message of the object it sits on as an event.
/// </summary>
public class Trigger2DDivertor : MonoBehaviour
{
    public event Action<Collider2D> onTriggerEnter2D;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (onTriggerEnter2D != null)
        {
            onTriggerEnter2D(other);
        }
    }
}
