/*
 * Eases the background's top offset toward the height by which it exceeds the screen, as position
 * rises to MaxValue.
 */
using UnityEngine;

public class ED_Background : MonoBehaviour {
	private RectTransform rect;
	private RectTransform screenRect;
	private float difference = 0f;
	public float MaxValue = 50000f;

	void Awake() {
		screenRect = this.transform.Find("ScreenSize").GetComponent<RectTransform>();
		rect = this.transform.Find("Background").GetComponent<RectTransform>();
	}

	void Start() {
		difference = rect.rect.height - screenRect.rect.height;
	}

	public void UpdatePosition(float position) {
		if (position <= 0) return;

		// Position 25000 of 50000 gives half the difference; beyond MaxValue, SmoothStep clamps at
		// the full difference.
		rect.offsetMax = new Vector2(rect.offsetMax.x, Mathf.SmoothStep(0, difference, position / MaxValue));
    }
}
