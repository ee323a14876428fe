using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Moves its object between its own place (inside) and just past the screen edge named by side,
/// eased over duration seconds. transition is 0 outside and 1 inside; its value in the scene is the
/// start state.
/// </summary>
public class RectTransformFlyIn : MonoBehaviour
{
    public enum Side
    {
        Left,
        Right,
        Top,
        Bottom,
    }

    public Side side = Side.Right;
    public float transition;
    public float duration = 0.5f;

    Vector3 insidePosition;
    float target;
    bool deactivateWhenOut;
    bool moving;

    void Awake()
    {
        insidePosition = transform.localPosition;
        Place();
    }

    void OnDisable()
    {
        // Deactivation stops the coroutine, so the next transition has to start a new one.
        moving = false;
    }

    /// <summary>
    /// Flies in when flyIn, else out. deactivateWhenOut is for the screens that GameManager swaps:
    /// once all the way out, the object is deactivated so it stops taking input.
    /// </summary>
    public void StartTransition(bool flyIn, bool deactivateWhenOut)
    {
        target = flyIn ? 1f : 0f;
        this.deactivateWhenOut = deactivateWhenOut;
        if (!moving)
        {
            StartCoroutine(Move());
        }
    }

    IEnumerator Move()
    {
        moving = true;
        while (transition != target)
        {
            float step = Time.deltaTime / duration;
            transition = target > transition ? Math.Min(target, transition + step) : Math.Max(target, transition - step);
            Place();
            yield return null;
        }
        moving = false;
        if (transition == 0f && deactivateWhenOut)
        {
            gameObject.SetActive(false);
        }
    }

    void Place()
    {
        float dx = side == Side.Left ? -Screen.width : side == Side.Right ? Screen.width : 0;
        float dy = side == Side.Bottom ? -Screen.height : side == Side.Top ? Screen.height : 0;
        Vector3 outside = new Vector3(insidePosition.x + dx, insidePosition.y + dy, insidePosition.z);
        // Smoothstep easing: slow at both ends.
        float eased = transition * transition * (3f - 2f * transition);
        transform.localPosition = Vector3.Lerp(outside, insidePosition, eased);
    }
}
