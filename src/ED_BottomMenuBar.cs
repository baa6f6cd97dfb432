/*
 * Drives a loading overlay under the bar. StartLoading sets its uppercased text and raises a flag,
 * and EndLoading clears it. Each Update eases the overlay's CanvasGroup alpha toward that flag
 * over 0.3 seconds. Enable and Disable only switch whether the overlay catches clicks, which
 * starts off in Awake.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ED_BottomMenuBar : MonoBehaviour {
    FadeTimer timer = new FadeTimer();
    private bool isShowing = false;
    private Text loading;
    private CanvasGroup canvas;

    // Use this for initialization
    void Awake()
    {
        loading = transform.Find("Loading/Text").GetComponent<Text>();
        canvas = transform.Find("Loading").GetComponent<CanvasGroup>();
        canvas.blocksRaycasts = false;
    }

    // Use this for initialization
    void Start()
    {
        // The fade starts from position 0, the transparent end of the alpha range.
        timer.TransitionPosition = 0;
    }

    public void Enable()
    {
        canvas.blocksRaycasts = true;
    }

    public void Disable()
    {
        canvas.blocksRaycasts = false;
    }

    public void StartLoading(string text = "FETCHING RESULTS...")
    {
        loading.text = text.ToUpper();
        isShowing = true;
    }

    public void EndLoading()
    {
        isShowing = false;
    }

    // Update is called once per frame
    void Update()
    {
        timer.UpdateTransition(Time.deltaTime, TimeSpan.FromSeconds(0.3f), isShowing);
        canvas.alpha = timer.TransitionPosition;
    }
}
