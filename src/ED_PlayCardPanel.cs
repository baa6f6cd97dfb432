using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the play card panel shows for one card type.
/// </summary>
public class ED_PlayCardPanelDetails
{
    public string Header;
    public string Description;
    public string ButtonName;
    public int CardsAvailable;
}

/// <summary>
/// The panel of the card screen that offers the player's cards of the selected type, or the shop when there are none.
/// </summary>
public class ED_PlayCardPanel : MonoBehaviour
{
    public Text Header;
    public Text Description;
    public Text ButtonName;
    public GameObject Button;

    public void Loading(string header)
    {
        Header.text = header;
        Description.text = "loading your available cards...";
        Button.SetActive(false);
    }

    public void UpdateDetails(ED_PlayCardPanelDetails details)
    {
        Header.text = details.Header;
        Description.text = details.Description;
        ButtonName.text = details.ButtonName;
        Button.SetActive(true);
    }

    public void PlayCard(ED_PlayCardPanelDetails details)
    {
        Header.text = details.Header;
        Description.text = details.Description;
        Button.SetActive(false);
    }
}
