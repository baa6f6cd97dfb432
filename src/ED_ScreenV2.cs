/*
 * Base behaviour for a screen with fade transitions: input stays blocked until the transition's
 * fade time has passed. Each navigation clears FadeIn, blocks input, waits that same time, then
 * asks ED_GreedCityManager to switch screens. Awake applies the global sound flag and finds the
 * shared loading indicator and menu bars. Refresh locks input and FinishedLoading unlocks it once
 * data arrives.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(ED_Transition))]
[RequireComponent(typeof(CanvasGroup))]
public class ED_ScreenV2 : MonoBehaviour
{
    public ScreenStack ScreenData = new ScreenStack();

    [HideInInspector] protected CanvasGroup CanvasGroup;
    [HideInInspector] public ED_TopMenuBar TopMenuBar;
    [HideInInspector] public ED_MainMenuBar MainMenuBar;
    protected ED_Loading loading;
    protected ED_Transition transition;

    public GameObject NoResults;

    protected virtual void Awake()
    {
        // Runs in each screen's Awake, so every newly opened screen applies the current sound
        // setting.
        AudioListener.volume = (ED_GreedCityManager.isSFXEnabled) ? 1 : 0;

        loading = FindObjectOfType<ED_Loading>();
        CanvasGroup = transform.GetComponent<CanvasGroup>();
        transition = GetComponent<ED_Transition>();
        TopMenuBar = FindObjectOfType<ED_TopMenuBar>();
        MainMenuBar = FindObjectOfType<ED_MainMenuBar>();

        if (NoResults != null)
            NoResults.SetActive(false);
    }

    public void ShowNoResults(bool visible = true)
    {
        if (NoResults != null)
            NoResults.SetActive(visible);
    }

    protected virtual void Start()
    {
        Application.targetFrameRate = 60;

        CanvasGroup.blocksRaycasts = false;

        StartCoroutine(Ready());
    }

    public virtual void Refresh()
    {
        CanvasGroup.interactable = false;
    }

    public void StartLoading()
    {
        loading.gameObject.SetActive(true);
        loading.StartLoading();
    }

    public void EndLoading()
    {
        TopMenuBar.isLoading = false;
        MainMenuBar.EndLoading();
        loading.EndLoading();
    }

    public virtual void FinishedLoading()
    {
        CanvasGroup.interactable = true;
        if (MainMenuBar != null)
            MainMenuBar.EndLoading();

        loading.EndLoading();
    }

    public virtual void DropDownListClicked(int TypeId, int Id, string Value)
    {
    }

    public IEnumerator Ready()
    {
        // Waiting the fade duration keeps taps from reaching the screen while it fades in.
        yield return new WaitForSeconds(transition.FadeTimer);
        CanvasGroup.blocksRaycasts = true;
    }

    public virtual void Update()
    {
        // In Unity the Android back button also reports Escape, so this handles hardware back.
        if (Input.GetKeyDown(KeyCode.Escape))
            OnBackPressed();
    }

    public virtual void GoToScreen(ScreenName screen, bool keepStack = true)
    {
        StartCoroutine(WaitToGoToScreen(screen, keepStack));
    }

    IEnumerator WaitToGoToScreen(ScreenName screen, bool keepStack = true)
    {
        // Clearing FadeIn and blocking raycasts before the wait means no tap can start a second
        // navigation meanwhile.
        transition.FadeIn = false;
        CanvasGroup.blocksRaycasts = false;
        yield return new WaitForSeconds(transition.FadeTimer);
        ED_GreedCityManager.GoToScreen(screen, ScreenData, keepStack);
    }

    public virtual void Leave()
    {
    }

    public virtual void OnBackPressed()
    {
        StartCoroutine(WaitToGoToPreviousScreen());
    }

    IEnumerator WaitToGoToPreviousScreen()
    {
        transition.FadeIn = false;
        CanvasGroup.blocksRaycasts = false;
        yield return new WaitForSeconds(transition.FadeTimer);
        ED_GreedCityManager.GoToPreviousScreen();
    }
}
