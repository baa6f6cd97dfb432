/*
 * Hooks the history button so that pressing it stores businessId as the selected business and
 * opens the BusinessMain screen through the assigned history panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_PlayerHistoryButton : MonoBehaviour
{

    [HideInInspector]
    public int businessId;

    public Button ViewHistoryButton;
    public ED_PlayerProfileHistoryPanel Screen;

    public void Awake() {
        ViewHistoryButton.onClick.AddListener(() => { ED_GreedCityManager.SelectedBusiness.Id = businessId; Screen.GoToScreen(ScreenName.BusinessMain); });
    }
}
