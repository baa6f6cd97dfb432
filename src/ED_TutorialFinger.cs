/*
 * Bobs a tutorial pointer vertically above its starting local height each frame.
 */
using UnityEngine;
using System;

public class ED_TutorialFinger : MonoBehaviour {
	private FadeTimer anim = new FadeTimer();
	public float Speed = 0.2f;
	public float Distance = 20;
	private float startPosY = 0;
	private RectTransform Rect;

	void Awake() {
		Rect = GetComponent<RectTransform>();
		startPosY = Rect.localPosition.y;
	}

	void Update() {
		anim.PulseTransition(Time.deltaTime, TimeSpan.FromSeconds(Speed));
		// SmoothStep clamps the timer's position to 0..1 and eases the offset between 0 and
		// Distance.
		Rect.localPosition = new Vector3(Rect.localPosition.x, startPosY + Mathf.SmoothStep(0, Distance, anim.TransitionPosition), Rect.localPosition.z);
	}	
}
