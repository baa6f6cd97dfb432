/*
 * Reports a card pick to its screen: each of three buttons sends the tile's BonusId with choice
 * code 1, 2 or 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_CardTile : MonoBehaviour
{
    [HideInInspector]
    public ED_NearbyBusinessesScreen screen;

    [HideInInspector]
    public Text Header;

    [HideInInspector]
    public Text Description;

    [SerializeField]
    Button AttackButton;
    [SerializeField]
    Button DefenseButton;
    [SerializeField]
    Button RewardButton;

    [HideInInspector]
    public int BonusId = -1;

    /// <summary>
    /// The delegates read screen and BonusId at click time, so BonusId may be set later; calling
    /// this twice adds duplicate listeners.
    /// </summary>
    public void Initialize()
    {
        AttackButton.onClick.AddListener(delegate { screen.CardPicked(BonusId, 1); });
        DefenseButton.onClick.AddListener(delegate { screen.CardPicked(BonusId, 2); });
        RewardButton.onClick.AddListener(delegate { screen.CardPicked(BonusId, 3); });
    }
}
