/*
 * Scales a UI element between 1 and MaxScale each frame, easing with Mathf.SmoothStep on a
 * FadeTimer position that PulseTransition advances over AnimTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_BackgroundAnimation : MonoBehaviour
{
    FadeTimer timer = new FadeTimer();
    public float MaxScale = 1.3f;
    public float AnimTime = 10.0f;

    RectTransform rectTransform;

    // Use this for initialization
    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        timer.PulseTransition(Time.deltaTime, System.TimeSpan.FromSeconds(AnimTime));
        // SmoothStep clamps the position to 0..1, so the scale stays within 1..MaxScale while z
        // stays 1.
        float scale = Mathf.SmoothStep(1f, MaxScale, timer.TransitionPosition);
        rectTransform.localScale = new Vector3(scale, scale, 1);
    }
}
