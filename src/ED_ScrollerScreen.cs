/// <summary>
/// The paged scroller screen under the name ED_ChatScreen uses: ED_ScreenScroller, plus the call
/// that ends a request (searching and loading stop).
/// </summary>
public class ED_ScrollerScreen : ED_ScreenScroller
{
    protected void ReceivedData()
    {
        isSearching = false;
        EndLoading();
    }
}
