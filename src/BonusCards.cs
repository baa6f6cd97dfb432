/// <summary>
/// A bonus card of the profile (ProfileV2.BonusCardList); nothing reads its members.
/// </summary>
public class BonusCards
{
}
