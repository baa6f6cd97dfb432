/// <summary>
/// Plain records pairing a card name with a value: V2 stores it as a byte (0 to 255) plus a
/// CardValue string its constructors never set, and V3 stores it as an int.
/// </summary>
public class CardRewardAmountsV2
{
    public string CardName { get; set; }
    public byte Value { get; set; }

    public string CardValue { get; set; }

    public CardRewardAmountsV2() { }
    public CardRewardAmountsV2(string cardName, byte value)
    {
        CardName = cardName;
        Value = value;
    }
}

public class CardRewardAmountsV3
{
    public string CardName { get; set; }
    public int Value { get; set; }

    public CardRewardAmountsV3() { }
    public CardRewardAmountsV3(string cardName, int value)
    {
        CardName = cardName;
        Value = value;
    }
}
