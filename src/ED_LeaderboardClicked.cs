/*
 * Makes a leaderboard entry open the player profile. On click it writes this entry's UserId and
 * Alias into the shared ED_GreedCityManager.SelectedPlayer, reading both at click time, then
 * switches screens.
 */
using UnityEngine;
using UnityEngine.UI;
using frame8.ScrollRectItemsAdapter.MultiplePrefabsExample;

public class ED_LeaderboardClicked : MonoBehaviour
{

	public int UserId;
	public string Alias;
	Button button;
	public ED_ScreenV2 Screen;
	public RemoteImageBehaviour RemoteImage;

	void Awake()
	{
		this.button = this.GetComponent<Button>();
		this.button.onClick.AddListener(() =>
		{
			ED_GreedCityManager.SelectedPlayer.Id = this.UserId;
			ED_GreedCityManager.SelectedPlayer.Alias = this.Alias;
			this.Screen.GoToScreen(ScreenName.PlayerProfile, true);
		});
	}
}
