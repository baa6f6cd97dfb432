using System;

/// <summary>
/// Position of a timed transition between 0 (hidden) and 1 (shown): each update moves it by the
/// elapsed share of the duration, towards 1 when showing and towards 0 when hiding. A pulse goes
/// back and forth between the two.
/// </summary>
public class FadeTimer
{
    public float TransitionPosition;
    private bool pulseShowing = true;

    public void PulseTransition(float deltaTime, TimeSpan duration)
    {
        UpdateTransition(deltaTime, duration, pulseShowing);
        if (TransitionPosition >= 1f || TransitionPosition <= 0f)
            pulseShowing = TransitionPosition <= 0f;
    }

    public void UpdateTransition(float deltaTime, TimeSpan duration, bool show)
    {
        float step = duration.TotalSeconds > 0 ? (float)(deltaTime / duration.TotalSeconds) : 1f;
        TransitionPosition = Math.Min(1f, Math.Max(0f, TransitionPosition + (show ? step : -step)));
    }
}
