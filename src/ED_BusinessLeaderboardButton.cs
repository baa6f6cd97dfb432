using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A business leaderboard row: a tap opens that business's page.
/// </summary>
public class ED_BusinessLeaderboardButton : MonoBehaviour
{
    [HideInInspector]
    public int BusinessId;
    public ED_ScreenV2 Screen;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            ED_GreedCityManager.SelectedBusiness.Id = BusinessId;
            Screen.GoToScreen(ScreenName.BusinessMain, true);
        });
    }
}
