/*
 * Virtualizes a vertical ScrollRect list. AddRow only queues data, and CalculateRowHeight then
 * instantiates a few unmeasured rows per frame inside an off-screen copy of the content. Each size
 * callback places its row, gives it start and end scroll positions and grows the content height.
 * RefreshScrollerPosition runs after each measurement and whenever the content's y changes. It
 * creates and destroys cell views as rows cross the viewport edges, and two LayoutElement spacer
 * panels stand in for the rows that are off screen. One view that leaves the top can be parked and
 * reused when a row comes back above.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using EnhancedUI;

/// <summary>
/// An attempt to clone the existing Enhanced UI Scroller
/// </summary>
public class ED_Scroller : MonoBehaviour
{
    #region EnhancedUI Variables

    [HideInInspector]
    public SmallList<ED_ScrollCellDataItem> List = new SmallList<ED_ScrollCellDataItem>();

    public RectOffset Padding;
    public float RowSpacing = 0.0f;

    [HideInInspector]
    public int BottomVisibleIndex = 0;

    [HideInInspector]
    private float scrollPosition = 0.0f;
    /// <summary>
    /// The getter returns the y last recorded by RefreshScrollerPosition. The setter moves the
    /// content but leaves that field alone, so the next Update sees a mismatch and refreshes. It
    /// also lifts drag limits and restarts the frame count before Elastic movement returns.
    /// </summary>
    public float ScrollPosition
    {
        get { return scrollPosition; }
        set
        {
            scrollerRect.localPosition = new Vector3(scrollerRect.localPosition.x, value, scrollerRect.localPosition.z);
            scrollRect.movementType = ScrollRect.MovementType.Unrestricted;
            delay = 0;
        }
    }


    #endregion

    #region Private Variables

    //Content window to add cells to
    private Transform content;
    /// <summary>
    /// New rows are laid out in this off-screen copy of the content to learn their height, and the
    /// one cached view is parked here.
    /// </summary>
    private Transform sizeCalculator;   //Temp holder to determine row height for dynamic cells

    //Keeping track of row data
    private int rows;
    /// <summary>
    /// Sum of measured row heights, without spacing or padding.
    /// </summary>
    private float height;

    //For efficiency - used to only update cell visibility if we actually scroll
    private RectTransform scrollerRect;
    private VerticalLayoutGroup verticalLG;

    //Padding for the top/bottom. Basically blank cells that do not show
    private Transform bottomPanel;
    /// <summary>
    /// Spacer heights go through these LayoutElements, with min and preferred written together so
    /// the layout group sizes each panel exactly.
    /// </summary>
    private LayoutElement bottomLE;
    private Transform topPanel;
    private LayoutElement topLE;

    /// <summary>
    /// Read once in Start. The viewport's bottom edge in content space is scrollPosition plus this
    /// value.
    /// </summary>
    private float scrollerWindowHeight;
    private float scrollerContentWindowHeight;

    /// <summary>
    /// Height of rows found below the viewport when measured, and how many there were. The first
    /// such row adds no gap, and each later one adds one.
    /// </summary>
    private float bottomHeight = 0;
    private int bottomHiddenCounter = 0;

    /// <summary>
    /// Indexes into List of the first and last rows the refresh treats as on screen.
    /// </summary>
    private int topIndex = 0;
    private int bottomIndex = 0;

    /// <summary>
    /// Frames counted since ScrollPosition switched movement to Unrestricted.
    /// </summary>
    private int delay = 0;

    //Is used to track rows so we can detect if they're no longer in the current collection of rows
    private int rowId = 0;

    //Tells us we can refresh the component again => if we add more rows for example
    private int lastCount = 0;

    private ScrollRect scrollRect;

    /// <summary>
    /// Holds at most one view, parked in the calculator after it scrolled off the top and reused
    /// for the next row restored above.
    /// </summary>
    private ED_ScrollCellView cachedCell;

    #endregion

    #region Functions

    private void Awake()
    {
        content = transform.Find("Viewport/Content");
        scrollerRect = content.GetComponent<RectTransform>();
        scrollRect = GetComponent<ScrollRect>();

        // The calculator is cloned before the content gets its own layout group, and it uses the
        // same padding so measured widths match.
        GameObject go = Instantiate(content.gameObject);
        go.name = "ED_SizeCalculator";
        go.transform.SetParent(transform.Find("Viewport"), false);
        sizeCalculator = go.transform;
        // Parked 10000 units to the left, outside the viewport.
        sizeCalculator.localPosition = new Vector3(-10000f, 0, 0);
        sizeCalculator.gameObject.AddComponent<VerticalLayoutGroup>();

        VerticalLayoutGroup lg = sizeCalculator.gameObject.GetComponent<VerticalLayoutGroup>();
        lg.childForceExpandHeight = true;
        lg.childForceExpandWidth = true;
        lg.padding = Padding;

        // Each spacer is a clone of the content. As children of the content they take part in its
        // vertical layout, and they start hidden at 64 units.
        topPanel = Instantiate(content);
        topPanel.name = "ED_TopPanel";
        topPanel.gameObject.AddComponent<LayoutElement>();
        topLE = topPanel.GetComponent<LayoutElement>();
        topLE.minHeight = (64);
        topLE.preferredHeight = (64);
        topPanel.gameObject.SetActive(false);

        bottomPanel = Instantiate(content);
        bottomPanel.name = "ED_BottomPanel";
        bottomPanel.gameObject.AddComponent<LayoutElement>();
        bottomLE = bottomPanel.GetComponent<LayoutElement>();
        bottomLE.minHeight = (64);
        bottomLE.preferredHeight = (64);
        bottomPanel.gameObject.SetActive(false);

        // Both are parented only after both clones exist, so neither spacer copies the other.
        topPanel.SetParent(content, false);
        bottomPanel.SetParent(content, false);

        // RowSpacing is copied once here, and all later spacing maths reads verticalLG.spacing.
        content.gameObject.AddComponent<VerticalLayoutGroup>();
        verticalLG = content.GetComponent<VerticalLayoutGroup>();
        verticalLG.childForceExpandHeight = true;
        verticalLG.childForceExpandWidth = true;
        verticalLG.spacing = RowSpacing;
        verticalLG.padding = Padding;
    }

    void Start()
    {
        // The content starts exactly as tall as the window, before any row is measured.
        scrollerWindowHeight = GetComponent<RectTransform>().sizeDelta.y;
        scrollerRect.sizeDelta = new Vector2(scrollerRect.sizeDelta.x, scrollerWindowHeight);
    }

    public void Reset()
    {
        List.Clear();
        List = new SmallList<ED_ScrollCellDataItem>();

        scrollerRect.localPosition = new Vector3(scrollerRect.localPosition.x, 0, scrollerRect.localPosition.z);
        scrollPosition = 0;
        rowId = 0;
        lastCount = 0;
        topIndex = 0;
        bottomIndex = 0;
        bottomHiddenCounter = 0;
        bottomHeight = 0;
        cachedCell = null;
        rows = 0;

        // Views are destroyed immediately rather than at frame end, so the content and calculator
        // hold no cells as soon as Reset returns.
        var cells = content.GetComponentsInChildren<ED_ScrollCellView>();
        for (int i = 0; i < cells.Length; i++)
        {
            DestroyImmediate(cells[i].gameObject);
        }

        var calculatorCells = sizeCalculator.GetComponentsInChildren<ED_ScrollCellView>();
        for (int i = 0; i < calculatorCells.Length; i++)
        {
            DestroyImmediate(calculatorCells[i].gameObject);
        }

        // Both spacers collapse to 0 and hide.
        topLE.minHeight = (0);
        topLE.preferredHeight = (0);
        topPanel.gameObject.SetActive(false);

        bottomLE.minHeight = (0);
        bottomLE.preferredHeight = (0);
        bottomPanel.gameObject.SetActive(false);

        height = 0;

        // With height and rows both zero, only padding is left: top 10 and bottom 10 give a
        // content height of 20.
        float totalHeight = height + (verticalLG.spacing * rows);
        scrollerRect.sizeDelta = new Vector2(scrollerRect.sizeDelta.x, totalHeight + Padding.bottom + Padding.top);
    }

    /// <summary>
    /// Values are stored as text in current-culture format, which matches the Convert calls in
    /// LoadSettings.
    /// </summary>
    public void SaveSettings()
    {
        ED_GreedCityManager.AddScreenSetting("ScrollPos", ScrollPosition.ToString());
        ED_GreedCityManager.AddScreenSetting("topIndex", topIndex.ToString());
        ED_GreedCityManager.AddScreenSetting("bottomIndex", bottomIndex.ToString());
    }

    /// <summary>
    /// Only keys with a non-empty stored value are applied. Restoring ScrollPosition goes through
    /// the setter, so the content jumps there and the next Update refreshes the rows. Stored text
    /// that is not a number makes Convert throw FormatException.
    /// </summary>
    public void LoadSettings()
    {
        if (!string.IsNullOrEmpty(ED_GreedCityManager.GetScreenSettings("ScrollPos")))
            ScrollPosition = Convert.ToSingle(ED_GreedCityManager.GetScreenSettings("ScrollPos"));
        if (!string.IsNullOrEmpty(ED_GreedCityManager.GetScreenSettings("topIndex")))
            topIndex = Convert.ToInt32(ED_GreedCityManager.GetScreenSettings("topIndex"));
        if (!string.IsNullOrEmpty(ED_GreedCityManager.GetScreenSettings("bottomIndex")))
            bottomIndex = Convert.ToInt32(ED_GreedCityManager.GetScreenSettings("bottomIndex"));
    }

    /// <summary>
    /// Only appends the data. The row is measured and shown in later Updates through
    /// CalculateRowHeight.
    /// </summary>
    public void AddRow(ED_ScrollCellDataItem item)
    {
        rowId++;
        List.Add(item);
    }

    private void Update()
    {
        //This is a bit hacky but we need to fix the way we're calculating the scroll position 
        //because if we grab it instantly the mouse drag then makes it impossible to move
        //The only way to get around it is to wait a little bit before explicitly stating you can't drag (switching movement type to unrestricted)
        if (scrollRect.movementType == ScrollRect.MovementType.Unrestricted)
        {
            // Drag limits return on the 31st frame after ScrollPosition was set.
            delay++;
            if (delay > 30)
                scrollRect.movementType = ScrollRect.MovementType.Elastic;
        }

        //Populate a dummy object with calculations instead of the actual object so we can correctly show the cells
        CalculateRowHeight();

        //If we're still, return
        if (scrollerRect.localPosition.y == scrollPosition) return;

        //Else refresh the position data
        RefreshScrollerPosition();
    }

    private void RefreshScrollerPosition()
    {
        try
        {
            // The y is recorded first, since Update compares against it to skip frames with no
            // movement.
            scrollPosition = scrollerRect.localPosition.y;
            scrollerContentWindowHeight = scrollerRect.sizeDelta.y;

            // Nothing can be placed while the list is empty or the top row's height is still 0.
            if (List.Count == 0) return;
            if (List[topIndex].CellHeight == 0) return;

            //If we're scrolling up
            while (scrollPosition > List[topIndex].ScrollEndPosition)
            {
                // The top row is now wholly above the viewport. Its view becomes the single cached
                // view if that slot is free, and otherwise it is destroyed.
                if (List[topIndex].Prefab != null && List[topIndex].CellHeight > 0)
                {
                    if (cachedCell == null) //cache our gameobject for faster loading - otherwise create a new one
                    {
                        List[topIndex].Prefab.transform.SetParent(sizeCalculator);
                        cachedCell = List[topIndex].Prefab;

                        List[topIndex].Prefab.Remove();
                    }
                    else
                    {
                        Destroy(List[topIndex].Prefab.gameObject);
                        List[topIndex].Prefab.Remove();
                    }
                }

                // The spacer replaces every row up to and including this one. ScrollEndPosition
                // already counts a trailing gap that the layout adds again after the spacer, so
                // one gap is subtracted. Example: heights 100 and 50 with spacing 10 give ends at
                // 110 and 170. Hiding row 0 makes a 100 spacer, and hiding row 1 as well makes it
                // 160.
                float val = List[topIndex].ScrollEndPosition - verticalLG.spacing;
                if (val < 0)
                    val = 0;

                topLE.minHeight = val;
                topLE.preferredHeight = val;

                if (val > 0)
                {
                    topPanel.SetAsFirstSibling();
                    topPanel.gameObject.SetActive(true);
                }
                else topPanel.gameObject.SetActive(false);

                // topIndex stops at the last row instead of running past List.
                topIndex++;
                if (topIndex >= List.Count)
                {
                    topIndex = List.Count - 1;
                    break;
                }
            }

            // While the top row starts at or below the viewport's top edge, the row before it is
            // at least partly visible and is restored.
            while (scrollPosition <= List[topIndex].ScrollStartPosition)
            {
                topIndex--;
                if (topIndex < 0)
                {
                    topIndex = 0;
                    break;
                }

                // The parked view is reused for the restored row if there is one. Otherwise a view
                // is instantiated only when the row has none.
                if (cachedCell != null)
                {
                    cachedCell.SetData(List[topIndex]);
                    cachedCell.transform.SetParent(content, false);
                    cachedCell.transform.SetAsFirstSibling();
                    cachedCell.SetHeight();
                    List[topIndex].Prefab = cachedCell;
                    cachedCell = null;
                }
                else
                {
                    if (List[topIndex].Prefab == null)
                    {
                        var newCell = Instantiate(List[topIndex].InstancePrefab);
                        newCell.SetData(List[topIndex]);
                        newCell.transform.SetParent(content, false);
                        newCell.transform.SetAsFirstSibling();
                        newCell.SetHeight();
                        List[topIndex].Prefab = newCell;
                    }
                }

                // This undoes what hiding did: row 0 takes back only its height, and other rows
                // take their height plus one gap. With the numbers above, restoring row 1 shrinks
                // 160 to 100, and restoring row 0 then makes it 0, which hides the spacer.
                if (topIndex == 0)
                {
                    topLE.minHeight -= List[topIndex].CellHeight;
                    topLE.preferredHeight -= List[topIndex].CellHeight;
                }
                else
                {
                    topLE.minHeight -= List[topIndex].CellHeight + verticalLG.spacing;
                    topLE.preferredHeight -= List[topIndex].CellHeight + verticalLG.spacing;
                }
                if (topLE.minHeight <= 0) topPanel.gameObject.SetActive(false);
                else topPanel.transform.SetAsFirstSibling();
            }

            if (List.Count >= bottomIndex)
            {
                while (scrollPosition + scrollerWindowHeight < List[bottomIndex].ScrollStartPosition)
                {
                    // The bottom row now starts below the viewport's bottom edge, so its view goes
                    // and the spacer grows to cover it and every row after it.
                    if (List[bottomIndex].Prefab != null)
                    {
                        Destroy(List[bottomIndex].Prefab.gameObject);
                        List[bottomIndex].Prefab.Remove();
                    }

                    // Spacer height is the content height minus this row's start minus both
                    // paddings. Example: content 1020, padding 10 and 10 and row start 500 give
                    // 500.
                    bottomLE.minHeight = (scrollerContentWindowHeight - List[bottomIndex].ScrollStartPosition - Padding.top - Padding.bottom);
                    bottomLE.preferredHeight = (scrollerContentWindowHeight - List[bottomIndex].ScrollStartPosition - Padding.top - Padding.bottom);

                    if (bottomLE.minHeight <= 0) bottomPanel.gameObject.SetActive(false);
                    else
                    {
                        bottomPanel.SetAsLastSibling();
                        bottomPanel.gameObject.SetActive(true);
                    }

                    // Step up to the previous row; index 0 is the floor.
                    bottomIndex--;
                    if (bottomIndex < 0)
                    {
                        bottomIndex = 0;
                        break;
                    }
                }

                while (scrollPosition + scrollerWindowHeight >= List[bottomIndex].ScrollStartPosition)
                {
                    // A row with height 0 is stepped over without a view.
                    if (List[bottomIndex].CellHeight == 0)
                    {
                        bottomIndex++;
                        if (bottomIndex >= List.Count - 1)
                        {
                            bottomIndex = List.Count - 1;
                            break;
                        }
                    }

                    // A row not yet measured gets its view when its measurement places it.
                    if (List[bottomIndex].Prefab == null && List[bottomIndex].CellHeight > 0)
                    {
                        var newCell = Instantiate(List[bottomIndex].InstancePrefab);
                        newCell.SetData(List[bottomIndex]);
                        newCell.transform.SetParent(content, false);
                        newCell.transform.SetAsLastSibling();
                        newCell.SetHeight();
                        List[bottomIndex].Prefab = newCell;
                    }

                    // The spacer now covers only the rows after this one, and at the last row it
                    // collapses to 0.
                    if (bottomIndex + 1 < List.Count)
                    {
                        bottomLE.minHeight = (scrollerContentWindowHeight - List[bottomIndex + 1].ScrollStartPosition - Padding.top - Padding.bottom);
                        bottomLE.preferredHeight = (scrollerContentWindowHeight - List[bottomIndex + 1].ScrollStartPosition - Padding.top - Padding.bottom);
                    }
                    else
                    {
                        bottomLE.minHeight = (0);
                        bottomLE.preferredHeight = (0);
                    }

                    // Exactly 0 hides the spacer; any other value keeps it last in the layout.
                    if (bottomLE.minHeight == 0) bottomPanel.gameObject.SetActive(false);
                    else bottomPanel.transform.SetAsLastSibling();

                    // Stops at the last index; otherwise the loop ends once the next row starts
                    // below the viewport.
                    bottomIndex++;
                    if (bottomIndex >= List.Count - 1)
                    {
                        bottomIndex = List.Count - 1;
                        break;
                    }
                }

                // BottomVisibleIndex changes only when the row bottomIndex rests on has been
                // measured.
                if (List[bottomIndex].CellHeight != 0)
                {
                    BottomVisibleIndex = bottomIndex;
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception is logged and not rethrown, and the state changes made before it stay
            // in place.
            Debug.Log("ERROR - " + ex.Message + Environment.NewLine + ex.InnerException);
        }
    }


    /// <summary>
    /// Measures new rows in batches and runs only when List.Count differs from lastCount. Each call
    /// instantiates at most six unmeasured rows in the calculator. When it stops early it sets
    /// lastCount to 0 so the next frame continues. Example: 20 new rows take four frames, measuring
    /// 6, 6, 6 and 2.
    /// </summary>
    void CalculateRowHeight()
    {
        //Don't waste time calculating unless we need to calc
        if (lastCount != List.Count)
        {
            lastCount = List.Count;

            int done = 0;

            for (int i = 0; i < List.Count; i++)
            {
                //Doing too many size calcs in one frame will lock the game
                if (done > 5)
                {
                    lastCount = 0;
                    break;
                }

                // The flag is set before the size arrives, so later passes skip this row even
                // while its measurement is pending.
                if (List[i].hasCalculatedHeight == false)
                {
                    List[i].hasCalculatedHeight = true;
                    List[i].DataIndex = i;
                    done++;

                    var row = Instantiate(List[i].InstancePrefab);
                    row.SetData(List[i]);
                    row.transform.SetParent(sizeCalculator, false);
                    // The size comes back through this event, and the handler places the row.
                    row.OnSizeCalculated += Row_OnSizeCalculated;
                }
            }
        }
    }

    private void Row_OnSizeCalculated(ED_ScrollCellView row, float height, int id)
    {
        // Unsubscribing means each row reports only once. Positions chain from the previous row's
        // end, so row id is placed right only after row id-1. With spacing 10 and heights 100 and
        // 50, row 0 spans 0 to 110 and row 1 spans 110 to 170.
        row.OnSizeCalculated -= Row_OnSizeCalculated;

        //Set the scroll position
        if (id == 0)
            row.SetScrollPositions(0, height + verticalLG.spacing);
        else
            row.SetScrollPositions(List[id - 1].ScrollEndPosition, List[id - 1].ScrollEndPosition + height + verticalLG.spacing);

        // The measured view moves from the calculator into the visible content.
        row.transform.SetParent(content, false);
        this.height += height;

        // rows is read before this row is counted, so n placed rows give n-1 gaps. Heights 100 and
        // 50, spacing 10 and padding 10 on each side make 150 + 10 + 20 = 180.
        float totalHeight = this.height + (verticalLG.spacing * rows);
        scrollerRect.sizeDelta = new Vector2(scrollerRect.sizeDelta.x, totalHeight + Padding.bottom + Padding.top);

        //Check if the calculated height is enough (ie. below our threshold)
        if (List[id].ScrollStartPosition > scrollPosition + scrollerWindowHeight)
        {
            // A row that starts below the viewport is dropped at once, and its height goes into
            // the bottom spacer instead.
            row.Remove();
            Destroy(row.gameObject);

            if (bottomHiddenCounter > 0)
                bottomHeight += height + verticalLG.spacing;
            else
                bottomHeight += height;

            bottomLE.minHeight = bottomHeight;
            bottomLE.preferredHeight = bottomHeight;

            bottomPanel.SetAsLastSibling();
            bottomPanel.gameObject.SetActive(true);
            bottomHiddenCounter++;
        }

        if (List[id].ScrollEndPosition < scrollPosition)
        {
            // A row that ends above the viewport is dropped, and the top spacer is set to its end
            // minus one gap.
            row.Remove();
            Destroy(row.gameObject);

            topLE.minHeight = (List[id].ScrollEndPosition - verticalLG.spacing);
            topLE.preferredHeight = (List[id].ScrollEndPosition - verticalLG.spacing);

            topPanel.SetAsFirstSibling();
            topPanel.gameObject.SetActive(true);
        }

        // Counting the row here feeds the gap total of the next callback. The refresh then brings
        // topIndex, bottomIndex and the spacers up to date.
        List[id].Prefab = row;
        rows++;

        RefreshScrollerPosition();
    }

    #endregion
}
