/*
 * Slides a chat context panel up from below and fades in a touch-blocking overlay. Update eases
 * toward whichever state ShowMenu or HideMenu last set, and the Mute or UnMute button is shown to
 * match the player's blocked state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_ChatContextMenu : MonoBehaviour
{
    RectTransform Rect;
    public float Height = -910;
    public CanvasGroup PreventTouchCanvas;
    FadeTimer fadeTimer = new FadeTimer();
    bool isVisible = false;
    Text header;
    public GameObject Mute;
    public GameObject UnMute;

    void Awake ()
    {
        Rect = GetComponent<RectTransform>();
        // The panel starts parked at Height with the overlay hidden and not blocking touches, so
        // the menu begins closed.
        Rect.anchoredPosition = new Vector2(Rect.anchoredPosition.x, Height);
        PreventTouchCanvas.alpha = 0;
        PreventTouchCanvas.interactable = false;
        PreventTouchCanvas.blocksRaycasts = false;

        header = transform.Find("Header/Header").GetComponent<Text>();
    }

    public void ShowEnabledButtons(bool isPlayerBlocked)
    {
        Mute.SetActive(!isPlayerBlocked);
        UnMute.SetActive(isPlayerBlocked);
    }

    public void UpdateHeader(string Header)
    {
        header.text = Header.ToUpper();
    }

    public void HideButtons()
    {
        Mute.SetActive(false);
        UnMute.SetActive(false);
        // This also moves the closed position to -520, which Update uses from then on.
        Height = -520;
    }

    void Update ()
    {
        fadeTimer.UpdateTransition(UnityEngine.Time.deltaTime, System.TimeSpan.FromSeconds(.30), isVisible);
        // SmoothStep clamps its factor to 0..1, so with Height -910 the panel rests at -910 when
        // closed and eases to 0 when open.
        Rect.anchoredPosition = new Vector2(Rect.anchoredPosition.x, Mathf.SmoothStep(Height, 0, fadeTimer.TransitionPosition));
        PreventTouchCanvas.alpha = fadeTimer.TransitionPosition;
    }

    public void ShowMenu()
    {
        // This toggles, so a second call closes the menu.
        isVisible = !isVisible;
        PreventTouchCanvas.interactable = isVisible;
        PreventTouchCanvas.blocksRaycasts = isVisible;
    }

    public void HideMenu()
    {
        isVisible = false;
        PreventTouchCanvas.interactable = isVisible;
        PreventTouchCanvas.blocksRaycasts = isVisible;
    }
}
