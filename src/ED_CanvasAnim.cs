/*
 * Base for fading canvases. Show and Hide clear both completion flags and set the fade direction.
 * Update marks a fade complete only when fadeIn's position is exactly 1 or 0, and this class never
 * advances that timer itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_CanvasAnim : MonoBehaviour
{
	[HideInInspector]
	public bool isFadeIn = true;
	[HideInInspector]
	public bool isFadeInComplete = false;
	[HideInInspector]
	public bool isFadeOutComplete = false;

	protected FadeTimer fadeIn = new FadeTimer();

	public virtual void Show()
	{
		Reset();
		isFadeIn = true;
	}

	public virtual void Hide()
	{
		Reset();
		isFadeIn = false;
	}

	protected virtual void Reset()
	{
		isFadeInComplete = false;
		isFadeOutComplete = false;
	}

	protected virtual void Cleanup() { }

	// Update is called once per frame
	protected virtual void Update()
	{
		if (isFadeIn)
			isFadeInComplete = fadeIn.TransitionPosition == 1;
		else
			isFadeOutComplete = fadeIn.TransitionPosition == 0;

		// Cleanup runs on every frame for as long as the fade-out stays complete, not just once.
		if (isFadeOutComplete) Cleanup();
	}
}
