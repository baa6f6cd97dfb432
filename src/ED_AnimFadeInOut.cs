/*
 * Fades a CanvasGroup in or out and scales its transform uniformly through an AnimationCurve,
 * after an optional start delay. Each frame one FadeTimer is advanced in the direction set by
 * isFadeIn, using FadeInTime or FadeOutTime, and its position drives both alpha and scale.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class ED_AnimFadeInOut : MonoBehaviour
{
	private CanvasGroup canvas;
	private FadeTimer fadeIn = new FadeTimer();
	[Tooltip("Use the ShowCurve as the HideCurve")]
	public bool UseShowCurve = false;

	[Range(0.0f, 1.0f)]
	public float FadeInTime = 0.3f;
	[Range(0.0f, 1.0f)]
	public float FadeOutTime = 0.3f;
	public bool isFadeIn = true;
	public AnimationCurve ShowCurve;
	public AnimationCurve HideCurve;

	private Transform scale;
	/// <summary>
	/// Grows from the first Update and is never reset, so DelayStartTime holds the animation back
	/// only once per instance.
	/// </summary>
	private float elapsedTime = 0;
	[Range(0.0f, 1.0f)]
	public float DelayStartTime = 0;

	void Awake()
	{
		canvas = GetComponent<CanvasGroup>();
		scale = GetComponent<Transform>();
		
		canvas.alpha = fadeIn.TransitionPosition;
	}

	void Update()
	{
		elapsedTime += Time.deltaTime;

		if (elapsedTime < DelayStartTime)
			return;

		if(isFadeIn)
			fadeIn.UpdateTransition(Time.deltaTime, System.TimeSpan.FromSeconds(FadeInTime), isFadeIn);
		else
			fadeIn.UpdateTransition(Time.deltaTime, System.TimeSpan.FromSeconds(FadeOutTime), isFadeIn);

		canvas.alpha = fadeIn.TransitionPosition;

		if (isFadeIn || UseShowCurve)
		{
			float value = ShowCurve.Evaluate(fadeIn.TransitionPosition);
			scale.localScale = new Vector3(value, value, value);
		}
		else
		{
			// Sampled at one minus the position, so the hide curve is read from its start as the
			// fade-out goes on.
			float value = HideCurve.Evaluate(1 - fadeIn.TransitionPosition);
			scale.localScale = new Vector3(value, value, value);
		}

	}

}
