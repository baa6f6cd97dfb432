using System.Collections.Generic;

/// <summary>
/// The cards in play on a business, as API/CardsBusiness answers; PopMessage is shown after a card is played.
/// </summary>
public class BusinessCardsOwner
{
    public bool isBusinessOwner { get; set; }
    public BusinessCards BusinessCards { get; set; } = new BusinessCards();
    public string PopMessage { get; set; }
}

public class BusinessCards
{
    public CardDetails AttackCard { get; set; } = new CardDetails();
    public CardDetails DefenceCard { get; set; } = new CardDetails();
    public CardDetails RewardCard { get; set; } = new CardDetails();
}

/// <summary>
/// The player's cards of one type that may be played on a business.
/// </summary>
public class CardOwnerCardDetails
{
    public List<CardDetails> CardDetails { get; set; } = new List<CardDetails>();
}

/// <summary>
/// The card to play on a business, posted to API/CardsBusiness.
/// </summary>
public class PlayCard
{
    public int BusinessId { get; set; }
    public int CardId { get; set; }
}
