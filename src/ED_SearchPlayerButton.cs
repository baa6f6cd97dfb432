using UnityEngine;
using UnityEngine.UI;

public class ED_SearchPlayerButton : MonoBehaviour
{
    public Button Button;
    [HideInInspector] public int UserId;
    public ED_ScreenV2 Screen;

    void Awake ()
    {
        // Button must be assigned in the inspector before Awake runs.
        Button.onClick.AddListener(() =>
        {
            // The selected-player id is set before the profile screen opens.
            ED_GreedCityManager.SelectedPlayer.Id = UserId;
            Screen.GoToScreen(ScreenName.PlayerProfile, true);
        });
    }
}
