/*
 * Sets the four unit labels to their localized days, hours, minutes and seconds texts from the
 * HOME section, once, at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_TournamentDetails : MonoBehaviour {

    public Text Days;
    public Text Hours;
    public Text Minutes;
    public Text Seconds;

    void Start() {

        Days.text = Language.Get("days", "HOME");
        Hours.text = Language.Get("hours", "HOME");
        Minutes.text = Language.Get("minutes", "HOME");
        Seconds.text = Language.Get("seconds", "HOME");
    }
}
