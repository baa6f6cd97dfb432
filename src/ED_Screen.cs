/// <summary>
/// Base of the older full screens; the fade-in, loading and navigation behaviour is the one of
/// ED_ScreenV2.
/// </summary>
public class ED_Screen : ED_ScreenV2
{
}
