/*
 * Slides a menu panel vertically between Height and zero while fading a touch-blocking overlay,
 * both driven each frame by one FadeTimer over 0.3 seconds. ShowMenu toggles and HideMenu clears
 * the visible flag along with the overlay's input blocking, and Update then animates toward the
 * new state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_ContextMenu : MonoBehaviour
{
	private RectTransform Rect;
	public CanvasGroup PreventTouchCanvas;
	public float Height = -910;
	private Text header;

	public GameObject TakePhoto;
	public GameObject BrowsePhoto;

	private FadeTimer fadeTimer = new FadeTimer();
	private bool isVisible = false;

	void Awake()
	{
		Rect = GetComponent<RectTransform>();
		Rect.anchoredPosition = new Vector2(Rect.anchoredPosition.x, Height);

		PreventTouchCanvas.alpha = 0;
		PreventTouchCanvas.interactable = false;
		PreventTouchCanvas.blocksRaycasts = false;

		header = transform.Find("Header/Header").GetComponent<Text>();
	}

	public void UpdateHeader(string Header)
	{
		header.text = Header.ToUpper();
	}

	public void HideButtons()
	{
		TakePhoto.SetActive(false);
		BrowsePhoto.SetActive(false);

		// Only later Update calls read this, so from then on the panel's hidden position changes,
		// while Awake's initial placement used the earlier value.
		Height = -520;
	}

	void Update()
	{
		fadeTimer.UpdateTransition(Time.deltaTime, System.TimeSpan.FromSeconds(0.3f), isVisible);
		Rect.anchoredPosition = new Vector2(Rect.anchoredPosition.x, Mathf.SmoothStep(Height, 0, fadeTimer.TransitionPosition));
		PreventTouchCanvas.alpha = fadeTimer.TransitionPosition;
	}

	public void ShowMenu()
	{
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
