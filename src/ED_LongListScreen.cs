/*
 * Base for paged list screens: Start gives the list empty data and requests the first page, and
 * Update requests the next page as scrolling nears the end.
 */
using EnhancedUI;

public class ED_LongListScreen: ED_Screen
{
    protected ED_LongListSelector list;

    protected int playerId = 3;
    protected int _pageNumber = 0;
    protected bool isEnd = false;
    protected bool isSearching = false;
    protected bool isPagingEnabled = true;
    protected bool AutoSearch = true;

    public UnityEngine.UI.Text Header;

    protected override void Awake()
    {
        list = GetComponent<ED_LongListSelector>();
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        list.Data = new SmallList<CellDataItem>();

        if (AutoSearch)
            GetData();

        UnityEngine.Application.targetFrameRate = 60;
    }

    public override void Update()
    {
        base.Update();

        if (!isPagingEnabled) return;

        // Fetches once the last visible index is within 20 rows of the end, for example index 30
        // with 50 rows loaded; isSearching and isEnd block overlapping or further requests.
        if (list.Scroller.EndDataIndex >= list.Data.Count - 20 && !isSearching && !isEnd)
        {
            _pageNumber++;

            if (MainMenuBar != null)
                MainMenuBar.StartLoading();

            GetData();
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        GetData();
    }

    public virtual void GetData() { isSearching = true; }
}
