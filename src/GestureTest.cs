/*
 * Logs the direction of each swipe reported by gestureManager. It subscribes in Awake and
 * unsubscribes in OnDestroy, so gestureManager must be assigned before Awake runs.
 */
using UnityEngine;


public class GestureTest: MonoBehaviour {


    public GestureManager gestureManager;

    // Use this for initialization
    void Awake()
    {
        EnableSwipe();
    }

    void OnDestroy()
    {
        DisableSwipe();
    }

    public void EnableSwipe()
    {
        gestureManager.Swipe += OnSwipe;
    }

    public void DisableSwipe()
    {
        gestureManager.Swipe -= OnSwipe;
    }

    public void OnSwipe(object sender, GestureManager.SwipeEventArgs args)
    {
        // The horizontal part wins: any nonzero x decides Left or Right, so (-0.1, 0.9) logs Left.
        // y is checked only when x is exactly 0.
        if (args.direction.x < 0)
            Debug.Log("Left");
        else if (args.direction.x > 0)
            Debug.Log("Right");
        else if (args.direction.y > 0)
            Debug.Log("Up");
        else if (args.direction.y < 0)
            Debug.Log("Down");
    }
}
