/*
 * Drives a map marker that the user drags over an OnlineMaps view. While dragging, the marker
 * follows the map coordinates under the pointer shifted by DragOffset, and its icon lifts and then
 * pulses. Drop pins the marker to the coordinates under the pointer and raises OnDrop. A long
 * press on the map also drops it, without the offset, when no drag is running.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ED_MarkerMove : MonoBehaviour
{
    [HideInInspector] public Vector2 Position;
    public delegate void DropAction();
    public event DropAction OnDrop;
    private RectTransform Icon;
    private RectTransform rect;
    [HideInInspector] public bool isDragging = false;
    public Vector2 DragOffset;
    FadeTimer anim = new FadeTimer();
    FadeTimer animPulse = new FadeTimer();
    /// <summary>
    /// Icon height on the last dragging frame, kept so the settle animation starts from wherever
    /// the lift or pulse left the icon.
    /// </summary>
    float lastYPos;

    void Awake()
    {
        rect = GetComponent<RectTransform>();
        Icon = transform.Find("LocationIcon").GetComponent<RectTransform>();
        OnlineMapsControlBase.instance.OnMapLongPress += LongPress;
    }

    void LongPress()
    {
        if(!isDragging) Drop(false);
    }

    private void Update()
    {
        if (isDragging)
        {
            anim.UpdateTransition(Time.deltaTime, TimeSpan.FromSeconds(0.5), true);
            Position = OnlineMapsControlBase.instance.GetCoords();
            rect.position = (Vector3)(OnlineMapsControlBase.instance.GetScreenPosition(Position) + DragOffset);
            // Lifts the icon from -39 at transition position 0 to 15 at position 1. Once the lift
            // is complete, the pulse timer lerps it between 15 and 0.
            if (anim.TransitionPosition < 1)
            {
                Icon.anchoredPosition = new Vector2(0, Mathf.Lerp(-39, 15, anim.TransitionPosition));
            }
            else
            {
                animPulse.PulseTransition(Time.deltaTime, TimeSpan.FromSeconds(0.4f));
                Icon.anchoredPosition = new Vector2(0, Mathf.Lerp(15, 0, animPulse.TransitionPosition));

            }
            lastYPos = Icon.anchoredPosition.y;
        }
        else
        {
            // Resetting the pulse means the next drag starts its pulse from 15.
            animPulse.TransitionPosition = 0;
            anim.UpdateTransition(Time.deltaTime, TimeSpan.FromSeconds(0.15f), false);
            Icon.anchoredPosition = new Vector2(0, Mathf.Lerp(-39, lastYPos, anim.TransitionPosition));
        }
    }

    public void Drag()
    {
        isDragging = true;
    }

    public void Drop(bool includeOffset = true)
    {
        isDragging = false;
        if(includeOffset) Position = OnlineMapsControlBase.instance.GetCoords((Vector2)(Input.mousePosition + new Vector3(DragOffset.x, DragOffset.y, 0)));
        else
        {
            Position = OnlineMapsControlBase.instance.GetCoords((Vector2)Input.mousePosition);
            // A full lift position makes the settle animation in Update run from lastYPos down to
            // -39, rather than from partway along.
            anim.TransitionPosition = 1;
        }
        rect.position = (Vector3)OnlineMapsControlBase.instance.GetScreenPosition(Position);
        OnDrop();
    }
}
