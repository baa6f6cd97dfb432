using UnityEngine;
using UnityEngine.UI;

public class ED_CustomerRowButton : MonoBehaviour
{
    private  Button button;
    [HideInInspector]
    public  int      UserId;
    public  ED_ScreenV2  Screen;
    void Awake()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(() =>
        {
            // Id is written to the shared selection before navigating, so it is already set when
            // the profile screen opens.
            ED_GreedCityManager.SelectedPlayer.Id = UserId;
            Screen.GoToScreen(ScreenName.PlayerProfile, true);
        });
    }
}
