using UnityEngine;
using UnityEngine.UI;

public class ED_SearchPlayerButton : MonoBehaviour
{
    public Button Button;
    [HideInInspector] public int UserId;
    [HideInInspector] public string Alias;
    public ED_ScreenV2 Screen;

    void Awake ()
    {
        // Button must be assigned in the inspector before Awake runs.
        Button.onClick.AddListener(() =>
        {
            // The selected player's id and alias are set before the profile screen opens.
            ED_GreedCityManager.SelectedPlayer.Id = UserId;
            ED_GreedCityManager.SelectedPlayer.Alias = Alias;
            Screen.GoToScreen(ScreenName.PlayerProfile, true);
        });
    }
}
