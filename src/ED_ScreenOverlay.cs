using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A screen used for overlaying or displaying information that is on top of any other screen.
/// </summary>
[RequireComponent(typeof(ED_Transition))]
[RequireComponent(typeof(CanvasGroup))]
public class ED_ScreenOverlay : MonoBehaviour
{
	/// <summary>
	/// The name of the scene.
	/// </summary>
	[Tooltip("The name of this scene")]
	public string SceneName;
	[HideInInspector]
	protected CanvasGroup CanvasGroup;
	protected ED_Transition transition;
	protected ED_TopMenuBar TopMenuBar;
	protected ED_MainMenuBar MainMenuBar;

	protected virtual void Awake()
	{
		CanvasGroup = transform.GetComponent<CanvasGroup>();
		transition = GetComponent<ED_Transition>();
		TopMenuBar = FindObjectOfType<ED_TopMenuBar>();
		MainMenuBar = FindObjectOfType<ED_MainMenuBar>();
	}

	protected virtual void Start()
	{
		// Raycasts are blocked during the fade-in so the overlay cannot be clicked half-visible.
		CanvasGroup.blocksRaycasts = false;
		StartCoroutine(Ready());
	}

	public virtual void Refresh()
	{
		CanvasGroup.interactable = false;
	}

	public virtual void FinishedLoading()
	{
		CanvasGroup.interactable = true;
		MainMenuBar.EndLoading();
	}

	public IEnumerator Ready()
	{
		// Input stays blocked until the fade-in has had FadeTimer seconds to run.
		yield return new WaitForSeconds(transition.FadeTimer);
		CanvasGroup.blocksRaycasts = true;
	}

	public virtual void Update()
	{
		// If back is pressed, fade out to a previous screen.
		if (Input.GetKeyDown(KeyCode.Escape))
			OnBackPressed();
	}

	/// <summary>
	/// If escape is pressed, then fade the scene back out.
	/// </summary>
	public virtual void OnBackPressed()
	{
		StartCoroutine(WaitToGoToPreviousScreen());
	}

	/// <summary>
	/// Waits until fading back out, then unloads this scene.
	/// </summary>
	private IEnumerator WaitToGoToPreviousScreen()
	{
		// Reverses the transition and blocks input at once, so a second back press during the fade
		// cannot reach the overlay.
		transition.FadeBackOut = true;
		transition.FadeIn = false;
		CanvasGroup.blocksRaycasts = false;
		yield return new WaitForSeconds(transition.FadeTimer);
		// With no SceneName the overlay fades out but its scene stays loaded.
		if (!string.IsNullOrEmpty(SceneName))
			SceneManager.UnloadSceneAsync(SceneName);
	}
}
