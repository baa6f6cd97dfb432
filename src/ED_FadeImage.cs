/*
 * Sets a CanvasGroup's alpha each frame from a FadeTimer with a 0.23 second transition, and
 * ShowImage reverses the flag the timer follows.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class ED_FadeImage : MonoBehaviour
{
    FadeTimer fadeOut = new FadeTimer();
    CanvasGroup Canvas;
    bool isFadingOut = true;
    void Awake ()
    {
        fadeOut.TransitionPosition = 1;
        Canvas = GetComponent<CanvasGroup>();
    }

    public void ShowImage()
    {
        isFadingOut = false;
    }

    public void Reset()
    {
        isFadingOut = true;
        // Setting the alpha as well makes the image opaque at once, before Update next runs.
        fadeOut.TransitionPosition = 1;
        Canvas.alpha = 1;
    }

    void Update ()
    {
        fadeOut.UpdateTransition(Time.deltaTime, TimeSpan.FromSeconds(.23), isFadingOut);
        Canvas.alpha = fadeOut.TransitionPosition;
    }
}
