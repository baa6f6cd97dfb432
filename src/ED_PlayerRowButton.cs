using UnityEngine;
using UnityEngine.UI;

public class ED_PlayerRowButton : MonoBehaviour
{
    Button button;

    [HideInInspector] public int UserId;
    public ED_ScreenV2 Screen;

    void Awake ()
    {
        button = GetComponent<Button>();
        // The shared selected-player id is set before navigating, so the profile screen sees this
        // row's UserId.
        button.onClick.AddListener(() =>
        {
            ED_GreedCityManager.SelectedPlayer.Id = UserId;
            Screen.GoToScreen(ScreenName.PlayerProfile, true);
        });
    }
}
