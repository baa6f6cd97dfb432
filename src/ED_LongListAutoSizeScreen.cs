using EnhancedUI;

/// <summary>
/// Base of list screens whose rows are measured (ED_LongListAutoSizeSelector); the sibling of
/// ED_LongListScreen. It loads on start when AutoSearch is set and pages as scrolling nears the end.
/// </summary>
public class ED_LongListAutoSizeScreen : ED_Screen
{
    protected ED_LongListAutoSizeSelector list;

    protected int _pageNumber = 0;
    protected bool isEnd = false;
    protected bool isSearching = false;
    protected bool isPagingEnabled = true;
    protected bool AutoSearch = true;

    public UnityEngine.UI.Text Header;

    protected override void Awake()
    {
        list = GetComponent<ED_LongListAutoSizeSelector>();
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        list.Data = new SmallList<CellDataItem>();

        if (AutoSearch)
            GetData();
    }

    public override void Update()
    {
        base.Update();

        if (!isPagingEnabled) return;

        if (list.Scroller.EndDataIndex >= list.Data.Count - 20 && !isSearching && !isEnd)
        {
            _pageNumber++;
            GetData();
        }
    }

    public virtual void GetData() { isSearching = true; }
}
