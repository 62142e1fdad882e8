using UnityEngine;
using System;

/// <summary>
/// Reports a swipe (a drag of at least minDistance pixels, from press to release) through the
/// Swipe event, with the drag's direction.
/// </summary>
public class GestureManager : MonoBehaviour
{
    public class SwipeEventArgs : EventArgs
    {
        public Vector2 direction;
    }

    public float minDistance = 50f;

    public event EventHandler<SwipeEventArgs> Swipe;

    private Vector2 beginPosition;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            beginPosition = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            Vector2 drag = (Vector2)Input.mousePosition - beginPosition;
            if (drag.magnitude >= minDistance && Swipe != null)
            {
                Swipe(this, new SwipeEventArgs { direction = drag.normalized });
            }
        }
    }
}
