// Stand-in for the AsPerSpec carousel UI library (CarouselToggler, CarouselRotator): the members src/ calls. No drawing:
// centring a toggle makes it the target and turns it on, and the carousel's other toggles off.
using UnityEngine;
using UnityEngine.UI;

namespace AsPerSpec
{
    /// <summary>A horizontal carousel whose pages are toggles under contentRectTransform.</summary>
    public class CarouselToggler : MonoBehaviour
    {
        public RectTransform contentRectTransform;
        protected Toggle targetToggle;

        protected virtual void Start() { }

        public void CenterToggleOnRect(Toggle toggle)
        {
            foreach (var other in contentRectTransform.GetComponentsInChildren<Toggle>()) if (other != toggle) other.isOn = false;
            targetToggle = toggle;
            toggle.isOn = true;
        }
    }

    /// <summary>Steps through the toggles under it, one a step, wrapping at either end.</summary>
    public class CarouselRotator : MonoBehaviour
    {
        public void Step(bool forward)
        {
            var toggles = GetComponentsInChildren<Toggle>();
            if (toggles.Length == 0) return;
            int on = System.Array.FindIndex(toggles, t => t.isOn);
            int next = ((on < 0 ? 0 : on) + (forward ? 1 : -1) + toggles.Length) % toggles.Length;
            if (on >= 0 && toggles[on].group == null) toggles[on].isOn = false;
            toggles[next].isOn = true;
        }
    }
}
