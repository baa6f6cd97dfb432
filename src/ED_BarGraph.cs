/*
 * Animates one chart bar: each Update moves a fade timer over 0.3 seconds toward isEnabled and
 * sets the image height to that fraction of TargetHeight.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ED_BarGraph
{

	public Image Day { get; set; }
	public float TargetHeight { get; set; }

	private FadeTimer timer = new FadeTimer();
	public bool isEnabled = false;

	public void Update()
	{
        timer.UpdateTransition(Time.deltaTime, TimeSpan.FromSeconds(0.3f),isEnabled);
        float newHeight = Mathf.Lerp(0f, TargetHeight, timer.TransitionPosition);
        Day.rectTransform.sizeDelta = new Vector2(Day.rectTransform.sizeDelta.x, newHeight);
    }
}
