using System;
using UnityEngine;

/// <summary>
/// A menu panel that fades in on ShowMenu and out on HideMenu; isFadeOutComplete tells the menu
/// controller when the next panel may open.
/// </summary>
public class ED_MenuAnimPanel : MonoBehaviour
{
    [HideInInspector] public ED_MenuAnimTransitions CanvasAnim;
    [HideInInspector] public bool isFadeOutComplete;
    FadeTimer fade = new FadeTimer { TransitionPosition = 1f };
    bool isShowing = true;

    public void ShowMenu()
    {
        isShowing = true;
        isFadeOutComplete = false;
    }

    public void HideMenu()
    {
        isShowing = false;
    }

    void Update()
    {
        fade.UpdateTransition(Time.deltaTime, TimeSpan.FromSeconds(CanvasAnim != null ? CanvasAnim.FadeTime : 0.3f), isShowing);
        GetComponent<CanvasGroup>().alpha = fade.TransitionPosition;
        if (!isShowing && fade.TransitionPosition <= 0f) isFadeOutComplete = true;
    }
}
