using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The diamond reward tile of the nearby businesses screen. Its collect button (wired to Collect)
/// claims the reward through the screen.
/// </summary>
public class ED_DiamondTile : MonoBehaviour
{
    [HideInInspector]
    public ED_NearbyBusinessesScreen screen;

    public Text Header;
    public Text Description;
    public Text Line1;
    public Text Line2;
    public Text Line3;
    public Text DiamondsText;
    public Text CreditsText;

    [HideInInspector]
    public int Id, TypeId, Diamonds, Credits;

    public void UpdateText()
    {
        DiamondsText.text = string.Format("+{0}", Diamonds);
        CreditsText.text = string.Format("+{0}", Credits);
    }

    public void Collect()
    {
        Claim claim = new Claim();
        claim.Id = Id;
        claim.TypeId = TypeId;
        screen.CollectDiamond(claim);
    }
}
