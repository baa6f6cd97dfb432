/*
 * Turns a click on this button into navigation: it stores UserId and Alias as the manager's
 * selected player, then opens the chat screen when TypeId is 9 and the player profile otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_NotificationClicked : MonoBehaviour
{
    private Button button;

    [HideInInspector]
    public int UserId;

    [HideInInspector]
    public int TypeId;

    [HideInInspector]
    public string Alias;

    public ED_ScreenV2 Screen;

    private void Awake() {

        button = GetComponent<Button>();

        button.onClick.AddListener(() => {

            ED_GreedCityManager.SelectedPlayer.Id = UserId;
            ED_GreedCityManager.SelectedPlayer.Alias = Alias;

            if(TypeId == 9) {
                Screen.GoToScreen(ScreenName.Chat, true);
            }
            else {
                Screen.GoToScreen(ScreenName.PlayerProfile, true);
            }

            
        });
    }
}
