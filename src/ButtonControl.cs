/*
 * Each Move steps this object's CarouselRotator, first passing the move to the linked next digit
 * when going forward with last on, or backward with first on.
 */
using AsPerSpec;
using UnityEngine;
using UnityEngine.UI;

public class ButtonControl : MonoBehaviour 
{
	public ButtonControl nextDigit;
	public Toggle first;
	public Toggle last;

	CarouselRotator rotator;
	
	// Start is called before the first frame update
	void Start ()
	{
		rotator = this.gameObject.GetComponent<CarouselRotator>();
	}

	public void Move(bool forward) {
		if (nextDigit != null) {
			if (forward && last.isOn == true) {
				nextDigit.Move(true);
			} else if (forward == false && first.isOn == true) {
				nextDigit.Move(false);
			}
		}

		rotator.Step(forward);
	}
}
