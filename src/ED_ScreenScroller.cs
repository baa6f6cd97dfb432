/*
 * Base screen for a paged scrolling list. LateUpdate asks for the next page when the view nears
 * the last loaded row, and subclasses override GetData to fetch it. Before navigating away, the
 * list, the row count and the page number are serialized and stored in
 * ED_GreedCityManager.ScreenData.
 */
using UnityEngine;

using Newtonsoft.Json;

public class ED_ScreenScroller : ED_Screen
{
    [Header("PREFABS")]
    public ED_ScrollCellView RowPrefab;
    public ED_ScrollerV2 Scroller;

    protected ED_ScrollerScreenSaveInfo loadScreen = new ED_ScrollerScreenSaveInfo();

    protected int _pageNumber = 0;
    protected int _numRows = 0;

    /// <summary>
    /// Starts true, so LateUpdate requests no page until this flag is cleared elsewhere.
    /// </summary>
    protected bool isSearching = true;
    protected bool isEnd = false;
    protected bool isPagingEnabled = true;

    public virtual void LateUpdate()
    {
        if (!isPagingEnabled) return;

        // With 20 rows, a fetch starts once index 15 is visible; setting isSearching blocks repeat
        // requests on later frames.
        if (_numRows > 0 && Scroller.BottomVisibleIndex >= _numRows - 5 && !isSearching && !isEnd)
        {
            isSearching = true;
            _pageNumber += 1;
            GetData();
        }
    }

    public virtual void SaveScreenInfo()
    {
        // save stack info
        loadScreen.SerializedData = JsonConvert.SerializeObject(Scroller.List);
        loadScreen.Rows = _numRows;
        loadScreen.PageNumber = _pageNumber;
        Scroller.SaveScreenData(loadScreen);
        ED_GreedCityManager.ScreenData = JsonConvert.SerializeObject(loadScreen);
    }

    public override void GoToScreen(ScreenName screen, bool keepStack = true)
    {
        // Saving runs before the base navigation, so the current list state is recorded before
        // leaving.
        SaveScreenInfo();
        base.GoToScreen(screen, keepStack);
    }

    protected virtual void GetData()
    {
        MainMenuBar.StartLoading();
    }
}
