/*
 * Home tile for a tournament country winner. Clicking it selects the winner and opens their
 * profile. The profile sprite is built once, on the first frame after ProfileTexture is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;

public class ED_TournamentCountryWinnerTile : ED_HomeCardBase
{
    public Text HeaderLine1;
    public Text HeaderLine2;
    public Text Alias;
    public Text Description;
    public Image Image;

    [HideInInspector]
    public int UserId;

    [HideInInspector]
    public int TournamentId;

    [HideInInspector]
    public Texture2D ProfileTexture;

    bool hasLoadedImage = false;


    public void OnClick()
    {
        ED_GreedCityManager.SelectedPlayer.Id = UserId;
        ED_GreedCityManager.SelectedPlayer.Alias = Alias.text;

        HomeScreen.GoToScreen(ScreenName.PlayerProfile, true);
    }

    private void Update()
    {
        if (ProfileTexture != null)
        {
            // The sprite is made only once. A texture assigned later is not picked up.
            if (!hasLoadedImage)
            {
                hasLoadedImage = true;
                Image.sprite = Sprite.Create(ProfileTexture, new Rect(0, 0, ProfileTexture.width, ProfileTexture.height), new Vector2(0.5f, 0.5f));
            }
        }
    }
}
