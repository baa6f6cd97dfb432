/*
 * Virtualizes a vertical ScrollRect list so that only rows near the viewport have live views. Each
 * newly added row is first instantiated in a hidden, off-screen copy of Content to be measured.
 * When its size callback arrives, the row gets cumulative start and end scroll positions and
 * Content grows to the total height. Two spacer panels with LayoutElement heights stand in for the
 * rows scrolled out above and below, and RefreshScrollerPosition moves the topIndex and
 * bottomIndex window as the content's y position changes, destroying views that leave and creating
 * views that enter. Update drives both the measuring and this refresh every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using VacuumShaders;

public class ED_ScrollerV2 : MonoBehaviour
{
    private Transform content;
    private Transform sizeCalculator; // Content objects that helps to calculate the size of the items inside and allow to position each item. This object isn't visible
    /// <summary>
    /// Number of rows measured so far; each one adds one spacing to the content height.
    /// </summary>
    private int rows = 0;
    /// <summary>
    /// Sum of the measured row heights, without any spacing.
    /// </summary>
    private float height = 0;
    private RectTransform scrollerRect;
    private VerticalLayoutGroup verticalLG;
    private Transform bottomPanel;
    private LayoutElement bottomLE;
    private Transform topPanel;
    private LayoutElement topLE;
    // Window height for Scroller
    private float scrollerWindowHeight;
    // Used to calculate the top and bottom panel heights
    private float scrollerContentWindowHeight;
    private float bottomHeight;
    /// <summary>
    /// Counts rows whose view was destroyed right after measuring because they start below the
    /// window; it is only saved, restored and reset here.
    /// </summary>
    private int bottomHiddenCounter = 0;
    /// <summary>
    /// topIndex and bottomIndex bound the rows that may currently have views. Rows before topIndex
    /// are covered by the top panel, and rows after bottomIndex by the bottom panel.
    /// </summary>
    private int bottomIndex = 0;
    private int topIndex = 0;
    /// <summary>
    /// Last bottomIndex whose row had already been measured when the window was last refreshed.
    /// </summary>
    [HideInInspector]
    public int BottomVisibleIndex = 0;
    
    public EnhancedUI.SmallList<ED_ScrollCellDataItem> List = new EnhancedUI.SmallList<ED_ScrollCellDataItem>();
    public RectOffset Padding;
    public float RowSpacing = 0;
    private ScrollRect scrollRect;
    [HideInInspector]
    private float scrollPosition = 0;
    public float ScrollPosition
    {
        get
        {
            return scrollPosition;
        }

        // Moves the content but does not store the value in scrollPosition, so the next Update
        // sees a change and runs RefreshScrollerPosition. Switching to Clamped with delay at 0
        // holds the list still until Update switches it back to Elastic after about 31 frames.
        set
        {
            scrollerRect.localPosition = new Vector3(scrollerRect.localPosition.x, value, scrollerRect.localPosition.z);
            scrollRect.movementType = ScrollRect.MovementType.Clamped;
            delay = 0;
        }
    }
    private int delay = 0;
/// <summary>
/// A single view taken from a row scrolled off the top, parked under the size calculator and reused
/// for the next row restored at the top.
/// </summary>
private ED_ScrollCellView cachedCell = null;
    void Awake()
    {
        content = transform.Find("Viewport/Content");
        // Content object
        scrollerRect = content.GetComponent<RectTransform>();
        scrollRect = GetComponent<ScrollRect>();

        //----------------------------------------------------------------------//
        // Size Calculator
        var sizeG = Instantiate(content.gameObject);
        sizeG.name = "ED_SizeCalculator";
        sizeG.transform.SetParent(transform.Find("Viewport"), false);
        sizeCalculator = sizeG.transform;
        sizeCalculator.localPosition = new Vector3(-10000,0,0);
        sizeCalculator.gameObject.AddComponent<VerticalLayoutGroup>();
        verticalLG = sizeCalculator.gameObject.GetComponent<VerticalLayoutGroup>();
        verticalLG.childForceExpandHeight = true;
        verticalLG.childForceExpandWidth = true;
        verticalLG.padding = Padding;
        //-------------------------------------------------------------------------------------
        //                      Create and build top and bottom panel
        //-------------------------------------------------------------------------------------
        topPanel = Instantiate(content);
        topPanel.name = "ED_TopPanel";
        topPanel.gameObject.AddComponent<LayoutElement>();
        topLE = topPanel.GetComponent<LayoutElement>();
        topLE.minHeight = 64; // Start height
        topLE.preferredHeight = 64; // Start height
        topPanel.gameObject.SetActive(false);
        // Bottom panel
        bottomPanel = Instantiate(content);
        bottomPanel.name = "ED_BottomPanel";
        bottomPanel.gameObject.AddComponent<LayoutElement>();
        bottomLE = bottomPanel.GetComponent<LayoutElement>();
        bottomLE.minHeight = 64; // Start height
        bottomLE.preferredHeight = 64; // Start height
        bottomPanel.gameObject.SetActive(false);
        //Set the parent and push to bottom
        topPanel.SetParent(content, false);
        bottomPanel.SetParent(content, false);
        //---------------------------------------------------------------------------------------
        //                      Add vertical layout group
        //--------------------------------------------------------------------------------------
        content.gameObject.AddComponent<VerticalLayoutGroup>();
        verticalLG = content.GetComponent<VerticalLayoutGroup>();
        verticalLG.childForceExpandHeight = true;
        verticalLG.childForceExpandWidth = true;
        verticalLG.spacing = RowSpacing;
        verticalLG.padding = Padding;
    }
    private void Start()
    {
        // The window height is this object's own sizeDelta.y, and Content starts at that height
        // until measured rows resize it.
        scrollerWindowHeight = GetComponent<RectTransform>().sizeDelta.y;
        scrollerRect.sizeDelta = new Vector2(scrollerRect.sizeDelta.x, scrollerWindowHeight);
    }
    /// <summary>
    /// Captures all scroll state so a screen can be rebuilt later with LoadScreenData; List itself
    /// is not saved here.
    /// </summary>
    public void SaveScreenData(ED_ScrollerScreenSaveInfo info)
    {      
        info.ScrollPos = ScrollPosition;
        info.ScrollerSize = scrollerRect.sizeDelta;
        info.isTopPanelEnabled = topPanel.gameObject.activeSelf;
        info.TopPanelHeight = topLE.preferredHeight;
        info.isBottomPanelEnabled = bottomPanel.gameObject.activeSelf;
        info.BottomPanelHeight = bottomLE.preferredHeight;
        info.TopIndex = topIndex;
        info.BottomIndex = bottomIndex;
        info.BottomHeight = bottomHeight;
        info.BottomHiddenCounter = bottomHiddenCounter;
        info.Height = height;
        info.Rows = rows;
    }
    /// <summary>
    /// Expects List to already hold the items of the saved screen, because only scroll state is
    /// restored. Views are rebuilt for items flagged isVisible, in list order and after the top
    /// panel, and the bottom panel is then moved after them.
    /// </summary>
    public void LoadScreenData(ED_ScrollerScreenSaveInfo info)
    {
        ScrollPosition = info.ScrollPos;
        scrollerRect.sizeDelta = info.ScrollerSize;
        topPanel.gameObject.SetActive(info.isTopPanelEnabled);
        topLE.minHeight = info.TopPanelHeight;
        topLE.preferredHeight = info.TopPanelHeight;
        topPanel.SetAsFirstSibling();
        bottomPanel.gameObject.SetActive(info.isBottomPanelEnabled);
        bottomLE.minHeight = info.BottomPanelHeight;
        bottomLE.preferredHeight = info.BottomPanelHeight;
        topIndex = info.TopIndex;
        bottomIndex = info.BottomIndex;
        bottomHeight = info.BottomHeight;
        bottomHiddenCounter = info.BottomHiddenCounter;
        height = info.Height;
        rows = info.Rows;

        // Make sure to make a copy of the ScrollCellView prefab, modify it and add it to this list
        for (int i = 0; i < List.Count; i++)
        {
            if (List[i].isVisible)
            {
                List[i].RefreshProfilePic();
                ED_ScrollCellView newCell = Instantiate(List[i].InstancePrefab);
                newCell.SetData(List[i]);
                newCell.transform.SetParent(content, false);
                newCell.transform.SetAsLastSibling();
                newCell.SetHeight();
                List[i].Prefab = newCell;
            }
            else List[i].Prefab = null;
        }
        bottomPanel.SetAsLastSibling();
    }

    /// <summary>
    /// Returns the scroller to an empty list. Views under Content and under the size calculator,
    /// including a parked cachedCell, are destroyed immediately, both panels are zeroed and hidden,
    /// and Content shrinks to its padding.
    /// </summary>
    public void Reset()
    {
        // Clear data
        List.Clear();
        List = new EnhancedUI.SmallList<ED_ScrollCellDataItem>();
        scrollerRect.localPosition = new Vector3(scrollerRect.localPosition.x, 0, scrollerRect.localPosition.z);
        scrollPosition = 0;
        lastCount = 0; 
        topIndex =0;
        bottomIndex = 0;
        bottomHiddenCounter = 0;
        bottomHeight = 0;
	cachedCell = null;
        rows = 0;
        // Remove all children from the Content
        var cells = content.GetComponentsInChildren<ED_ScrollCellView>();

        for (int i = 0; i < cells.Length; i++)
        {
            DestroyImmediate(cells[i].gameObject);
        }
        //-------------------------------------------------------------------------
        //Remove all children from calculator
        var calculatorCells = sizeCalculator.GetComponentsInChildren<ED_ScrollCellView>();
        for (int i = 0; i < calculatorCells.Length; i++)
        {
            DestroyImmediate(calculatorCells[i].gameObject);
        }
        //-------------------------------------------------------------------------
        topLE.minHeight = 0; // Start height
        topLE.preferredHeight = 0; // Start height
        topPanel.gameObject.SetActive(false);
        bottomLE.minHeight = 0; // Start height
        bottomLE.preferredHeight = 0; // Start height
        bottomPanel.gameObject.SetActive(false);

        height = 0;
        float size = height + verticalLG.spacing * rows;
        scrollerRect.sizeDelta = new Vector2(scrollerRect.sizeDelta.x, size + Padding.bottom + Padding.top);
    }

    public void AddRow(ED_ScrollCellDataItem item)
    {
        List.Add(item);
    }
    void Update()
    {
        // Movement Cooldown ( delay )
        if (scrollRect.movementType == ScrollRect.MovementType.Clamped)
        {
            // Counts frames while the movement type is Clamped; after the 31st frame the
            // ScrollRect goes back to Elastic, whichever code set Clamped.
            if(delay <= 30) delay += 1;
            if (delay > 30)
            {
                // Turn back on scroll reaction to the swipe
                scrollRect.movementType = ScrollRect.MovementType.Elastic;
            }
        }
        // Measuring runs every frame, before the position check, so new rows are measured even
        // while the list is not moving.
        CalculateRowHeight();
        if (scrollerRect.localPosition.y == scrollPosition)
            return;
        RefreshScrollerPosition();
    }

    /// <summary>
    /// Moves the window of live views to match the content's y position, where a larger y means
    /// rows ending before it are above the viewport. The top block runs before the bottom block.
    /// Any exception, such as an index past the end of the list, is logged and the rest of the pass
    /// is skipped until the method is called again.
    /// </summary>
    void RefreshScrollerPosition()
    {
        try
        {
         
            scrollPosition = scrollerRect.localPosition.y;
            scrollerContentWindowHeight = scrollerRect.sizeDelta.y;
            if (List.Count == 0)
                return;
            // A top row that has not been measured yet has no scroll positions to compare against,
            // so the pass waits.
            if (List[topIndex].CellHeight == 0)
                return;
            //-------------------------------------------------------------------------------------
            //                      Clean rows above viewport
            //------------------------------------------------------------------------------------- 
            // Empty rows if above the top position
            while (scrollPosition > List[topIndex].ScrollEndPosition)
            {
                // Keep one row view for reuse, destroy the others
                if (List[topIndex].Prefab != null && List[topIndex].CellHeight > 0)
                {
                    // The first view to leave the top is parked under the size calculator as
                    // cachedCell, and later ones are destroyed.
                    if (cachedCell == null)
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
                // The top panel takes the place of every row up to and including this one, minus
                // the spacing the layout adds after it. For example, with spacing 10 and row 0 at
                // 0..110, scrolling to 150 gives a 100 panel; with the layout's 10 of spacing, row
                // 1 still starts at 110.
                float size = List[topIndex].ScrollEndPosition - verticalLG.spacing;
                if (size < 0) size = 0;
                topLE.minHeight = size;
                topLE.preferredHeight = size;
                if (size > 0)
                {
                    topPanel.SetAsFirstSibling();
                    topPanel.gameObject.SetActive(true);
                }
                else topPanel.gameObject.SetActive(false);

                topIndex++;
                // Stops at the last row so that later List[topIndex] reads stay in range.
                if (topIndex >= List.Count)
                {
                    topIndex = List.Count - 1;
                    break;
                }
            }

            // Restore rows at the top when scrolling up
            while (scrollPosition <= List[topIndex].ScrollStartPosition)
            {
                // Steps back one row at a time while the window top is at or before the current
                // top row's start. The parked view is reused when there is one; otherwise a fresh
                // view is instantiated if the row has none.
                topIndex--;
                if (topIndex < 0)
                {
                    topIndex = 0;
                    break;
                }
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
                        List[topIndex].RefreshProfilePic();
                        ED_ScrollCellView newCell = Instantiate(List[topIndex].InstancePrefab);
                        newCell.SetData(List[topIndex]);
                        newCell.transform.SetParent(content, false);
                        newCell.transform.SetAsFirstSibling();
                        newCell.SetHeight();
                        List[topIndex].Prefab = newCell;
                    }
                }
                // Shrinks the top panel by the restored row and its spacing, except for row 0,
                // which has no spacing before it. Continuing the example, scrolling back to 50
                // takes the 100 panel to 0 and hides it.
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
                if (topLE.minHeight <= 0)
                    topPanel.gameObject.SetActive(false);
                else topPanel.transform.SetAsFirstSibling();
            }
            //----------------------------------------------------------------------------------
            //                     Clean rows below viewport
            //----------------------------------------------------------------------------------
            if (List.Count < bottomIndex) return;
            // Empty rows if below bottom position
            while (scrollPosition + scrollerWindowHeight < List[bottomIndex].ScrollStartPosition)
            {
                if (List[bottomIndex].Prefab != null)
                {
                    if (List[bottomIndex].Prefab.gameObject != null)
                    {
                        Destroy(List[bottomIndex].Prefab.gameObject); // Conserve RAM
                        List[bottomIndex].Prefab.Remove();
                    }
                }
                // The panel covers everything from this row's start to the end of the content,
                // minus the top and bottom padding.
                bottomLE.minHeight = scrollerContentWindowHeight - List[bottomIndex].ScrollStartPosition - Padding.top - Padding.bottom;
                bottomLE.preferredHeight = scrollerContentWindowHeight - List[bottomIndex].ScrollStartPosition - Padding.top - Padding.bottom;
                if (bottomLE.minHeight <= 0)
                    bottomPanel.gameObject.SetActive(false);
                else
                {
                    bottomPanel.SetAsLastSibling();
                    bottomPanel.gameObject.SetActive(true);
                }
                // Walks bottomIndex back while the window bottom is above the row's start, so the
                // panel ends up sized from the first row below the window. For example, with
                // Content 500 tall, no padding and that row starting at 300, the panel is 200.
                bottomIndex--;
                if (bottomIndex < 0)
                {
                    bottomIndex = 0;
                    break;
                }
            }
            // Add rows at the bottom when scrolling down
            while (scrollPosition + scrollerWindowHeight >= List[bottomIndex].ScrollStartPosition)
            {
                // Unmeasured rows are stepped over, and bottomIndex is clamped to the last index,
                // where the loop ends.
                if (List[bottomIndex].CellHeight == 0)
                {
                    bottomIndex += 1;
                    if (bottomIndex >= List.Count - 1)
                    {
                        bottomIndex = List.Count - 1;
                        break;
                    }
                }

                // A row not yet measured gets its view when its measurement places it.
                if (List[bottomIndex].Prefab == null && List[bottomIndex].CellHeight > 0)
                {
                    List[bottomIndex].RefreshProfilePic();
                    ED_ScrollCellView newCell = Instantiate(List[bottomIndex].InstancePrefab);
                    newCell.SetData(List[bottomIndex]);
                    newCell.transform.SetParent(content, false);
                    newCell.transform.SetAsLastSibling();
                    newCell.SetHeight();
                    List[bottomIndex].Prefab = newCell;
                }

                // The bottom panel covers everything after this row and is sized from the next
                // row's start; after the last row it is zero.
                if (bottomIndex + 1 < List.Count)
                {
                    bottomLE.minHeight = scrollerContentWindowHeight - List[bottomIndex + 1].ScrollStartPosition - Padding.top - Padding.bottom;
                    bottomLE.preferredHeight = scrollerContentWindowHeight - List[bottomIndex + 1].ScrollStartPosition - Padding.top - Padding.bottom;
                }
                else
                {
                    bottomLE.minHeight = 0;
                    bottomLE.preferredHeight = 0;
                }

                if (bottomLE.minHeight == 0)
                    bottomPanel.gameObject.SetActive(false);
                else
                {
                    // A next row that is not measured yet has no real start position, so the panel
                    // is hidden rather than sized from it.
                    if(List[bottomIndex+1].CellHeight == 0)
                    {
                        bottomPanel.gameObject.SetActive(false);
                    }
                    else
                    {
                        bottomPanel.gameObject.SetActive(true);
                        bottomPanel.transform.SetAsLastSibling();
                    }
                }
                // Advancing stops at the last index, which becomes the final bottomIndex.
                bottomIndex += 1;
                if (bottomIndex >= List.Count - 1)
                {
                    bottomIndex = List.Count - 1;
                    break;
                }

            }
            
                // BottomVisibleIndex only moves to a row that has been measured.
                if (List[bottomIndex].CellHeight != 0)
                {
                    BottomVisibleIndex = bottomIndex;
                }
        }
        catch (System.Exception ex)
        {
            Debug.Log("ERROR - " + ex.Message + System.Environment.NewLine + ex.InnerException);
        }
    }
    /// <summary>
    /// List count seen by the last complete measuring pass; setting it to 0 forces another pass.
    /// </summary>
    int lastCount = 0;
    /// <summary>
    /// Measures at most six new rows per call, because the limit check runs before each row; after
    /// six it sets lastCount to 0 so the next frame continues. For example, 20 new rows are
    /// measured as 6, 6, 6 and 2 over four frames, after which lastCount stays at 20.
    /// </summary>
    void CalculateRowHeight()
    {
        if (lastCount == List.Count)
            return;
        lastCount = List.Count;
        int calcCount = 0;
        for (int i = 0; i < List.Count; i++)
        {
            if (calcCount > 5)
            {
                lastCount = 0;
                break;
            }
            if (!List[i].hasCalculatedHeight)
            {
                // The row is flagged before its callback arrives, so it is instantiated for
                // measuring only once; DataIndex records its position in List.
                List[i].hasCalculatedHeight = true;
                List[i].DataIndex = i;
                calcCount += 1;
                List[i].RefreshProfilePic();
                ED_ScrollCellView newCell = Instantiate(List[i].InstancePrefab);
                newCell.SetData(List[i]);
                newCell.transform.SetParent(sizeCalculator, false);
                newCell.OnSizeCalculated += Row_OnSizeCalculated;
            }
        }
    }

    /// <summary>
    /// Places a measured row after the previous one: its start is the previous row's end, and its
    /// end adds its height and one spacing. For example, with spacing 10 and heights 100 and 50,
    /// row 0 spans 0..110 and row 1 spans 110..170. Because it reads List[id -
    /// 1].ScrollEndPosition, it relies on the previous row's callback having arrived first.
    /// </summary>
    private void Row_OnSizeCalculated(ED_ScrollCellView row, float height, int id)
    {
        row.OnSizeCalculated -= Row_OnSizeCalculated;
        if (id == 0)
            row.SetScrollPositions(0, height + verticalLG.spacing);
        else row.SetScrollPositions(List[id - 1].ScrollEndPosition, List[id - 1].ScrollEndPosition + height + verticalLG.spacing);
        // The view moves from the calculator into Content. Because rows counts only earlier rows,
        // the new height adds one spacing per earlier row: continuing the example, after row 1
        // this gives 150 + 10 = 160 plus padding, which is row 1's end minus its trailing spacing.
        row.transform.SetParent(content, false);
        this.height += height;
        float size = this.height + verticalLG.spacing * rows;
        scrollerRect.sizeDelta = new Vector2(scrollerRect.sizeDelta.x, size + Padding.bottom + Padding.top);
        scrollPosition = scrollerRect.localPosition.y;
        scrollerContentWindowHeight = scrollerRect.sizeDelta.y;
        // Destroy rows if they are outside the window
        if (List[id].ScrollStartPosition > scrollPosition + scrollerWindowHeight)
        {
            // A row starting below the window loses its view at once, and the bottom panel is
            // sized from it, walking back over earlier rows that also start below the window.
            row.Remove();
            Destroy(row.gameObject);
            {
                // Empty rows if below bottom position
                int newID = id;
                while (scrollPosition + scrollerWindowHeight < List[newID].ScrollStartPosition)
                {
                    bottomLE.minHeight = scrollerContentWindowHeight - List[newID].ScrollStartPosition - Padding.bottom - Padding.top;
                    bottomLE.preferredHeight = scrollerContentWindowHeight - List[newID].ScrollStartPosition - Padding.bottom - Padding.top;
                    if (bottomLE.minHeight <= 0f)
                    {
                        bottomPanel.gameObject.SetActive(false);
                    }
                    else
                    {
                        bottomPanel.SetAsLastSibling();
                        bottomPanel.gameObject.SetActive(true);
                    }
                    newID--;
                    if (newID < 0)
                    {
                        newID = 0;
                        break;
                    }
                }
                bottomHiddenCounter += 1;
            }
        }
        if (List[id].ScrollEndPosition < scrollPosition)
        {
            // A row already above the window also loses its view, and the top panel is sized to
            // this row's end minus one spacing.
            row.Remove();
            Destroy(row.gameObject); // Conserve RAM
            topLE.minHeight = List[id].ScrollEndPosition - verticalLG.spacing;
            topLE.preferredHeight = List[id].ScrollEndPosition - verticalLG.spacing;
            topPanel.SetAsFirstSibling();
            topPanel.gameObject.SetActive(true);
        }
        List[id].Prefab = row;
        rows += 1;
        // Refreshes immediately so the panels and views match the current window with the new row
        // included.
        RefreshScrollerPosition();
    }
}
