using UnityEngine;
using UnityEngine.UI;

public class ED_PlayerRowButton : MonoBehaviour
{
    Button button;

    [HideInInspector] public int UserId;
    [HideInInspector] public string Alias;
    public ED_ScreenV2 Screen;

    void Awake ()
    {
        button = GetComponent<Button>();
        // The shared selected player is set before navigating, so the profile screen sees this
        // row's UserId and Alias.
        button.onClick.AddListener(() =>
        {
            ED_GreedCityManager.SelectedPlayer.Id = UserId;
            ED_GreedCityManager.SelectedPlayer.Alias = Alias;
            Screen.GoToScreen(ScreenName.PlayerProfile, true);
        });
    }
}
