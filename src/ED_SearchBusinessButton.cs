/*
 * A button that stores its BusinessId as the selected business and opens the business main screen
 * when clicked.
 */
using UnityEngine.UI;
using UnityEngine;

public class ED_SearchBusinessButton : MonoBehaviour
{
	[HideInInspector]
    public int BusinessId;
    public ED_ScreenV2 Screen;
    public Button Button;

    private void Awake()
    {
        Button.onClick.AddListener(delegate
        {
            // BusinessId is read at click time, so it can be set after Awake.
            ED_GreedCityManager.SelectedBusiness.Id = BusinessId;
            Screen.GoToScreen(ScreenName.BusinessMain, true);
        });
    }
}
