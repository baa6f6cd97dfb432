/*
 * Shows one business row that counts down to TimeRemaining and opens that business when tapped.
 * Awake wires the row's Button to GoToBusiness, which writes this row's id and displayed name into
 * the shared ED_GreedCityManager.SelectedBusiness before switching screens. Update rewrites the
 * two time labels every frame and pulses the background once fewer than two hours remain.
 * TextTruncExt is a Text that shortens its own string with an ellipsis when it is wider than its
 * rectangle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ED_BusinessTileRow : MonoBehaviour
{

    public Text Name;
    public Text Location;
    public Text Description;
    /// <summary>
    /// Subtracted from local DateTime.Now in Update; this and the other hidden fields are filled in
    /// code by whoever builds the row.
    /// </summary>
    [HideInInspector] public DateTime TimeRemaining;
    public Text TimeLine1;
    public Text TimeLine2;
    [HideInInspector] public int BusinessId;
    [HideInInspector] public ED_Screen Screen;

    Button button;
    Image image;
    FadeTimer pulse = new FadeTimer();
    void Awake()
    {
        this.button = this.GetComponent<Button>();
        this.image = this.GetComponent<Image>();
        this.button.onClick.AddListener(() => { this.GoToBusiness(); });
    }

    void GoToBusiness()
    {
        // The name is taken from the label's text, so it is whatever the row currently displays.
        ED_GreedCityManager.SelectedBusiness.Id = this.BusinessId;
        ED_GreedCityManager.SelectedBusiness.Name = this.Name.text;
        this.Screen.GoToScreen(ScreenName.BusinessMain, true);
    }

    public void Update()
    {
        TimeSpan ts = this.TimeRemaining.Subtract(DateTime.Now);
        // This is also true once the deadline has passed, because ts is then negative, so expired
        // rows keep pulsing; alpha runs from 0 to 50/255 with a one-second pulse.
        if (ts.TotalHours < 2)
        {
            pulse.PulseTransition(Time.deltaTime, TimeSpan.FromSeconds(1));
            this.image.color = new Color(0f, 0f, 0f, Mathf.Lerp(0f, 50f, pulse.TransitionPosition) / 255f);
        }

        // The (int) cast truncates, and ts.Minutes and ts.Seconds are 0–59 components rather than
        // totals, so 25h 10m 5s shows "25 hours" and "10 min, 5 seconds", and 1h 0m 1s shows "1
        // hour" and "0 min, 1 second".
        if ((int)ts.TotalHours > 0)
        {
            if ((int)ts.TotalHours == 1) this.TimeLine1.text = string.Format("{0} {1}", (int)ts.TotalHours, Language.Get("hour"));
            else this.TimeLine1.text = string.Format("{0} {1}", (int)ts.TotalHours, Language.Get("hours"));

            if (ts.Seconds == 1) this.TimeLine2.text = string.Format("{0} {2}, {1} {3}", ts.Minutes, ts.Seconds, Language.Get("min"), Language.Get("second"));
            else this.TimeLine2.text = string.Format("{0} {2}, {1} {3}", ts.Minutes, ts.Seconds, Language.Get("min"), Language.Get("seconds"));
        }
        else if (ts.Minutes > 0)
        {
            // Under an hour, the second line always uses the plural "seconds", even for a count of
            // one.
            if (ts.Minutes == 1) this.TimeLine1.text = string.Format("{0} {1}", ts.Minutes, Language.Get("minute"));
            else this.TimeLine1.text = string.Format("{0} {1}", ts.Minutes, Language.Get("minutes"));
            this.TimeLine2.text = string.Format("{0} {1}", ts.Seconds, Language.Get("seconds"));
        }
        else if (ts.Seconds > 0)
        {
            if (ts.Seconds == 1) this.TimeLine1.text = string.Format("{0} {1}", ts.Seconds, Language.Get("second"));
            else this.TimeLine1.text = string.Format("{0} {1}", ts.Seconds, Language.Get("seconds"));
            this.TimeLine2.text = "";
        }
        else
        {
            // A zero or negative span has no positive component, so every reached or passed
            // deadline ends here.
            this.TimeLine1.text = "on sale";
            this.TimeLine2.text = "";
        }
    }
}

public class TextTruncExt : Text
{
    string updatedText = string.Empty;

    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        Vector2 textBoxSize = this.rectTransform.rect.size;
        TextGenerationSettings settings = this.GetGenerationSettings(textBoxSize);
        this.cachedTextGenerator.Populate(this.text, settings);

        // preferredWidth is the width of the whole text on one line, so a ratio under 1 means it
        // overflows the box. The code keeps characterCount minus four characters from the
        // generator and appends "..."; Math.Max stops short counts from going negative.
        float lengthRatio = textBoxSize.x / this.preferredWidth;
        if (lengthRatio < 1)
        {
            this.updatedText = this.text.Substring(0, Math.Max(0, this.cachedTextGenerator.characterCount - 4));
            this.updatedText += "...";
        }
        else
            this.updatedText = string.Empty;

        base.OnPopulateMesh(toFill);
    }

    private void Update()
    {
        // The shortened text is applied here, outside mesh population, and only when it differs,
        // so a string that already ends in the ellipsis is not reassigned every frame. Assigning
        // it triggers another populate, which may shorten it again.
        if (updatedText != string.Empty && updatedText != this.text)
        {
            this.text = updatedText;
        }
    }
}
