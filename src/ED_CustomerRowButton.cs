using UnityEngine;
using UnityEngine.UI;

public class ED_CustomerRowButton : MonoBehaviour
{
    private  Button button;
    [HideInInspector]
    public  int      UserId;
    [HideInInspector]
    public  string   Alias;
    public  ED_ScreenV2  Screen;
    void Awake()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(() =>
        {
            // Id and alias are written to the shared selection before navigating, so they are
            // already set when the profile screen opens.
            ED_GreedCityManager.SelectedPlayer.Id = UserId;
            ED_GreedCityManager.SelectedPlayer.Alias = Alias;
            Screen.GoToScreen(ScreenName.PlayerProfile, true);
        });
    }
}
