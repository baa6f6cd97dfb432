/*
 * Fades and scales a UI element every frame. A FadeTimer moves in the direction set by FadeIn over
 * FadeTimer seconds, and its position becomes the CanvasGroup alpha while also interpolating the
 * scale. Awake sets alpha to 0, so the element starts out invisible.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ED_Transition : MonoBehaviour
{
    private CanvasGroup canvas;

    private RectTransform rect;

    FadeTimer transitionTimer = new FadeTimer();

    [HideInInspector]
    public bool FadeIn = true;

    [HideInInspector]
    public float FadeTimer = 0.12f;

    float maxScale = 2.5F;

    float minScale = 0.9F;    

    [HideInInspector]
    public bool FadeBackOut = false;

    void Awake()
    {
        canvas = this.GetComponent<CanvasGroup>();
        rect = this.GetComponent<RectTransform>();

        canvas.alpha = 0;
    }

    void Update()
    {
        transitionTimer.UpdateTransition(Time.deltaTime, TimeSpan.FromSeconds(FadeTimer), FadeIn);

        canvas.alpha = transitionTimer.TransitionPosition;

        var newScale = 0F;

        // At position 0 the scale is 2.5 and at position 1 it is 1; at 0.5 it is 1.75. When FadeIn
        // is off, the low end is 0.9, or 2.5 if FadeBackOut is set.
        if(FadeIn)
            newScale = Mathf.Lerp(maxScale, 1, transitionTimer.TransitionPosition);
        else
        {
            if (FadeBackOut)
                newScale = Mathf.Lerp(maxScale, 1, transitionTimer.TransitionPosition);
            else
                newScale = Mathf.Lerp(minScale, 1, transitionTimer.TransitionPosition);
        }
        rect.localScale = new Vector3(newScale, newScale, 1);
    }
}
