/// <summary>
/// Plain data holder for a check-in's outcome: recent customers, result items, credits received and
/// a new-VIP flag.
/// </summary>
public class CheckinResultsScreen
{
    public System.Collections.Generic.List<Customer> Recent = new System.Collections.Generic.List<Customer>();
    public System.Collections.Generic.List<ResultItems> ResultItems = new System.Collections.Generic.List<ResultItems>();
    public int CreditsReceived;
    public bool isNewVIP = false;
}
