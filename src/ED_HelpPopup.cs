/*
 * Moves a popup vertically each frame along an eased 0.3-second transition toward shown or hidden,
 * while spinning an icon at its left edge. Show and Hide only flip the flag, and Update does the
 * motion.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_HelpPopup : MonoBehaviour {

	private FadeTimer showTimer = new FadeTimer();
	public bool isVisible = true;
	public Image image;
	private RectTransform rect;
	public float StartY;
	public float EndY;
	public AnimationCurve AnimationCurve;

	private void Awake()
	{
		rect = this.transform.GetComponent<RectTransform>();
	}
	void Update () {
		showTimer.UpdateTransition(Time.deltaTime, System.TimeSpan.FromSeconds(0.3f), isVisible);

		// Y is the curve value at the transition position times EndY, so a curve value of 1 puts
		// the popup at EndY and 0 puts it at y 0.
		transform.position = new Vector3(transform.position.x, AnimationCurve.Evaluate(showTimer.TransitionPosition)* EndY, transform.position.z);

		// Places the icon 25 units right of the rect's left offset, vertically centered on the
		// popup.
		image.transform.position = new Vector3(rect.offsetMin.x+25,transform.position.y + rect.rect.height / 2, transform.position.z);
		// Spins at 150 degrees per second about the up axis.
		image.transform.Rotate(Vector3.up, Time.deltaTime * 150);
	}

	public void Show()
	{
		isVisible = true;
	}

	public void Hide()
	{
		isVisible = false;
	}
}
