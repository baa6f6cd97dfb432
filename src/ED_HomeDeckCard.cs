using UnityEngine.UI;

/// <summary>
/// Home card of the player's bonus card deck; its buttons pick the card as attack (1), defence
/// (2) or reward (3).
/// </summary>
public class ED_HomeDeckCard : ED_HomeCardBase
{
    public Text Header;
    public Text Description;
    [UnityEngine.HideInInspector] public int BonusId = -1;

    public void Pick(int typeId)
    {
        HomeScreen.CardPicked(BonusId, typeId);
    }
}
