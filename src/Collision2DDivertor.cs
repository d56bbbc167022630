using System;
using UnityEngine;

/// <summary>
/// Forwards the engine's collision enter and exit messages of the object it sits on as events.
/// </summary>
public class Collision2DDivertor : MonoBehaviour
{
    public event Action<Collision2D> onCollisionEnter2D;
    public event Action<Collision2D> onCollisionExit2D;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (onCollisionEnter2D != null)
        {
            onCollisionEnter2D(collision);
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (onCollisionExit2D != null)
        {
            onCollisionExit2D(collision);
        }
    }
}
