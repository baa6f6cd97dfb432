/*
 * Displays a list bottom-up, with the first item lowest in the scrolled content and each later
 * item above it, and keeps only rows near the viewport instantiated. AddRow queues data items;
 * Update measures a few per frame in an off-screen copy of the content, and the size callback
 * gives each row start and end positions stacked up from the content's bottom. Each refresh
 * compares the scroll offset with those positions. It destroys rows that leave the window and
 * instantiates those that return, while a top and a bottom spacer panel take the height of the
 * missing rows. topIndex and bottomIndex bound the instantiated range.
 */
using EnhancedUI;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ED_ReverseScroller : MonoBehaviour {

    /// <summary>
    /// Data items in insertion order; index 0 is the lowest row, and each item carries its measured
    /// height, its scroll positions and its live cell in Prefab while one exists.
    /// </summary>
    public SmallList<ED_ScrollCellDataItem> List = new SmallList<ED_ScrollCellDataItem>();

    Transform content;
    /// <summary>
    /// Off-screen copy of the content, where each new row is laid out once so its height can be
    /// measured.
    /// </summary>
    Transform sizeCalculator;

    /// <summary>
    /// Indices into List that bound the instantiated rows: topIndex rises as the window's top edge
    /// passes higher rows, and bottomIndex rises as lower rows leave the window's bottom edge.
    /// </summary>
    int topIndex = 0;
    int bottomIndex;

    /// <summary>
    /// Count of rows measured so far; it multiplies the spacing when the content height is
    /// computed.
    /// </summary>
    int rows;

    /// <summary>
    /// Sum of the measured row heights, with no spacing or padding.
    /// </summary>
    float height;
    /// <summary>
    /// Negated content y; the refresh passes treat it as the distance from the content's bottom to
    /// the window's bottom edge.
    /// </summary>
    float scrollPosition = 0;

    RectTransform scrollerRect;
    ScrollRect scrollRect;

    VerticalLayoutGroup verticalLG;

    Transform bottomPanel;
    /// <summary>
    /// The bottom spacer stands in for destroyed rows below the window, and the top spacer for rows
    /// above it.
    /// </summary>
    LayoutElement bottomLE;

    Transform topPanel;
    LayoutElement topLE;

    /// <summary>
    /// Viewport height read once in Start; the window's top edge is scrollPosition plus this.
    /// </summary>
    float scrollerWindowHeight;
    float scrollerContentWindowHeight;

    /// <summary>
    /// Frames counted since the ScrollPosition setter switched the scroll rect to Clamped.
    /// </summary>
    int delay = 0;
    int rowId = 0;

    /// <summary>
    /// The last topIndex whose row had a measured height.
    /// </summary>
    public int TopVisibleIndex = 0;

    public float ScrollPosition {
        get { return scrollPosition; }
        set {
            // scrollPosition is the content's y negated, so the value is negated back.
            scrollerRect.localPosition = new Vector3(scrollerRect.localPosition.x, -value, scrollerRect.localPosition.z);
            // Clamped movement keeps the scroll rect from springing elastically after the jump;
            // delay restarts so that Update restores Elastic after 31 frames.
            scrollRect.movementType = ScrollRect.MovementType.Clamped;
            // The backing field is not assigned here; the next refresh reads the moved content and
            // updates it.
            delay = 0;
        }
    }

    public float RowSpacing = 0;

    public RectOffset Padding;

    void Awake() {

        // Needs a ScrollRect on this object and a Viewport/Content child.
        content = transform.Find("Viewport/Content");

        scrollerRect = content.GetComponent<RectTransform>();
        scrollRect = GetComponent<ScrollRect>();

        var go = Instantiate(content.gameObject);
        go.name = "ED_SizeCalculator";
        go.transform.SetParent(transform.Find("Viewport"), false);
        sizeCalculator = go.transform;
        // Parked 10000 units to the left, so rows being measured are laid out out of sight.
        sizeCalculator.localPosition = new Vector3(-10000, 0, 0);
        sizeCalculator.gameObject.AddComponent<VerticalLayoutGroup>();
        VerticalLayoutGroup sizeCalculatorVLG = sizeCalculator.gameObject.GetComponent<VerticalLayoutGroup>();
        sizeCalculatorVLG.childForceExpandHeight = true;
        sizeCalculatorVLG.childForceExpandWidth = true;
        // The same padding as the content, so the measured rows get the same width as the visible
        // ones.
        sizeCalculatorVLG.padding = Padding;

        // Both spacers are cloned from content before it gets its VerticalLayoutGroup below, so
        // they do not copy one.
        topPanel = Instantiate(content);
        topPanel.name = "ED_TopPanel";
        topPanel.gameObject.AddComponent<LayoutElement>();
        topLE = topPanel.GetComponent<LayoutElement>();

        // Starts at 64 but hidden; Reset and the refresh passes set the real height.
        topLE.minHeight = 64;
        topLE.preferredHeight = 64;
        topPanel.gameObject.SetActive(false);

        bottomPanel = Instantiate(content);
        bottomPanel.name = "ED_BottomPanel";
        bottomPanel.gameObject.AddComponent<LayoutElement>();
        bottomLE = bottomPanel.GetComponent<LayoutElement>();

        bottomLE.minHeight = 64;
        bottomLE.preferredHeight = 64;
        bottomPanel.gameObject.SetActive(false);

        topPanel.SetParent(content, false);
        bottomPanel.SetParent(content, false);

        content.gameObject.AddComponent<VerticalLayoutGroup>();
        verticalLG = content.GetComponent<VerticalLayoutGroup>();
        verticalLG.childForceExpandHeight = true;
        verticalLG.childForceExpandWidth = true;
        // This spacing and padding must match the values used to compute row positions, or the
        // spacers and the rows will drift apart.
        verticalLG.spacing = RowSpacing;
        verticalLG.padding = Padding;
    }

    void Start() {

        // sizeDelta equals the height only when this rect's vertical anchors meet.
        scrollerWindowHeight = GetComponent<RectTransform>().sizeDelta.y;

        scrollerRect.sizeDelta = new Vector2(scrollerRect.sizeDelta.x, scrollerWindowHeight);
    }

    public void Reset() {

        List.Clear();
        List = new SmallList<ED_ScrollCellDataItem>();
        scrollerRect.localPosition = new Vector3(scrollerRect.localPosition.x, 0, scrollerRect.localPosition.z);
        scrollPosition = 0;
        rowId = 0;
        lastCount = 0;
        topIndex = 0;
        bottomIndex = 0;
        rows = 0;
        topHeight = 0;

        // Cells under both the content and the size calculator are destroyed immediately, so none
        // of them takes part in the next layout.
        var cells = content.GetComponentsInChildren<ED_ScrollCellView>();

        for (int i = 0; i < cells.Length; i++) {
            DestroyImmediate(cells[i].gameObject);
        }

        cells = sizeCalculator.GetComponentsInChildren<ED_ScrollCellView>();

        for (int i = 0; i < cells.Length; i++) {
            DestroyImmediate(cells[i].gameObject);
        }

        topLE.minHeight = 0;
        topLE.preferredHeight = 0;
        topPanel.gameObject.SetActive(false);

        bottomLE.minHeight = 0;
        bottomLE.preferredHeight = 0;
        bottomPanel.gameObject.SetActive(false);

        height = 0;

        // With height and rows at zero, the content ends up only as tall as its padding.
        var scrollerContentHeight = height + verticalLG.spacing * rows;
        scrollerRect.sizeDelta = new Vector2(scrollerRect.sizeDelta.x, scrollerContentHeight + Padding.bottom + Padding.top);

        TopVisibleIndex = 0;
    }

    public void SaveSettings() {

        // Stored as text in the manager's screen settings; LoadSettings reads back the same three
        // keys.
        ED_GreedCityManager.AddScreenSetting("ScrollPos", ScrollPosition.ToString());
        ED_GreedCityManager.AddScreenSetting("topIndex", topIndex.ToString());
        ED_GreedCityManager.AddScreenSetting("bottomIndex", bottomIndex.ToString());
    }

    public void LoadSettings() {

        // Missing or empty values are skipped, so the current state is kept; the indices are
        // assigned directly, without any refresh.
        if (!string.IsNullOrEmpty(ED_GreedCityManager.GetScreenSettings("ScrollPos")))
            ScrollPosition = Convert.ToSingle(ED_GreedCityManager.GetScreenSettings("ScrollPos"));

        if (!string.IsNullOrEmpty(ED_GreedCityManager.GetScreenSettings("topIndex")))
            topIndex = Convert.ToInt32(ED_GreedCityManager.GetScreenSettings("topIndex"));

        if (!string.IsNullOrEmpty(ED_GreedCityManager.GetScreenSettings("bottomIndex")))
            bottomIndex = Convert.ToInt32(ED_GreedCityManager.GetScreenSettings("bottomIndex"));

    }

    /// <summary>
    /// The row is only queued; CalculateRowHeight measures it in a later Update, and only then does
    /// it get positions and appear.
    /// </summary>
    public void AddRow(ED_ScrollCellDataItem item) {
        rowId++;
        List.Add(item);
    }

    private void Update() {

        if (scrollRect.movementType == ScrollRect.MovementType.Clamped) {
            delay++;

            // After 31 frames in Clamped mode, Elastic is restored.
            if (delay > 30)
                scrollRect.movementType = ScrollRect.MovementType.Elastic;
        }

        // Measuring is started every frame, even when the content has not moved.
        CalculateRowHeight();

        if (scrollerRect.localPosition.y == scrollPosition)
            return;

        RefreshScrollerPosition();
    }

    void RefreshScrollerPosition() {

        // Any exception is logged and ends the refresh; the indices keep whatever values they had
        // reached.
        try {
            scrollPosition = scrollerRect.localPosition.y * -1;
            scrollerContentWindowHeight = scrollerRect.sizeDelta.y;

            if (List.Count == 0)
                return;

            // Nothing is laid out until the row at topIndex has been measured.
            if (List[topIndex].CellHeight == 0) return;

            // Pass 1: while the window's bottom edge is above the end of the bottom instantiated
            // row, that row is destroyed, the bottom spacer grows to cover everything up to its
            // end, and bottomIndex moves up, stopping at the last row.
            while (scrollPosition > List[bottomIndex].ScrollEndPosition) {

                if (List[bottomIndex].Prefab != null && List[bottomIndex].CellHeight > 0) {
                    Destroy(List[bottomIndex].Prefab.gameObject);
                    List[bottomIndex].Prefab.Remove();
                }

                // Example: end 120, spacing 5 and Padding.bottom 10 give a spacer of 120 - 5 - 10
                // = 105, because the layout group adds the padding itself.
                var newMinHeight = List[bottomIndex].ScrollEndPosition - verticalLG.spacing;

                if (newMinHeight < 0)
                    newMinHeight = 0;

                bottomLE.minHeight = newMinHeight - Padding.bottom;
                bottomLE.preferredHeight = newMinHeight - Padding.bottom;

                if (newMinHeight > 0) {
                    bottomPanel.SetAsLastSibling();
                    bottomPanel.gameObject.SetActive(true);
                }
                else {
                    bottomPanel.gameObject.SetActive(false);
                }

                bottomIndex++;

                if (bottomIndex >= List.Count) {
                    bottomIndex = List.Count - 1;
                    break;
                }
            }

            // Pass 2, the reverse: while the window's bottom edge is at or below the bottom row's
            // start, bottomIndex steps down, the row there is instantiated if needed and placed
            // last, and its height plus spacing comes off the bottom spacer.
            while (scrollPosition <= List[bottomIndex].ScrollStartPosition) {

                bottomIndex -= 1;

                if (bottomIndex < 0) {
                    bottomIndex = 0;
                    break;
                }

                if (List[bottomIndex].Prefab == null) {

                    var icell = Instantiate(List[bottomIndex].InstancePrefab);

                    icell.SetData(List[bottomIndex]);

                    icell.transform.SetParent(content, false);
                    icell.transform.SetAsLastSibling();
                    icell.SetHeight();

                    List[bottomIndex].Prefab = icell;
                }

                // Row 0 has no spacing beneath it, so only its height is subtracted.
                if (bottomIndex == 0) {
                    bottomLE.minHeight = bottomLE.minHeight - List[bottomIndex].CellHeight;
                    bottomLE.preferredHeight = bottomLE.preferredHeight - List[bottomIndex].CellHeight;
                }
                else {
                    bottomLE.minHeight = bottomLE.minHeight - List[bottomIndex].CellHeight - verticalLG.spacing;
                    bottomLE.preferredHeight = bottomLE.preferredHeight - List[bottomIndex].CellHeight - verticalLG.spacing;
                }

                if (bottomLE.minHeight <= 0) {
                    bottomPanel.gameObject.SetActive(false);
                }
                else {
                    bottomPanel.transform.SetAsLastSibling();
                }
            }

            // Pass 3: while the window's top edge reaches the start of the row at topIndex, less
            // the spacing, that row is instantiated at the top and topIndex moves up.
            while (scrollPosition + scrollerWindowHeight >= List[topIndex].ScrollStartPosition - verticalLG.spacing) {

                // An unmeasured row ends the pass; it is placed when its size callback arrives.
                if(List[topIndex].CellHeight == 0) {
                    break;
                }

                if (List[topIndex].Prefab == null && List[topIndex].CellHeight > 0) {

                    var icell = Instantiate(List[topIndex].InstancePrefab);

                    icell.SetData(List[topIndex]);

                    icell.transform.SetParent(content, false);
                    icell.transform.SetAsFirstSibling();
                    icell.SetHeight();

                    List[topIndex].Prefab = icell;
                }

                if ((topIndex + 1) < List.Count) {
                    // The top spacer covers everything above the next row. Example: content 500
                    // tall, next start 300, Padding.top 10 and spacing 5 give 500 - 300 - 10 + 5 =
                    // 195.
                    topLE.minHeight = scrollerContentWindowHeight - List[topIndex + 1].ScrollStartPosition - Padding.top + verticalLG.spacing;
                    topLE.preferredHeight = scrollerContentWindowHeight - List[topIndex + 1].ScrollStartPosition - Padding.top + verticalLG.spacing;
                }
                else {
                    topLE.minHeight = 0;
                    topLE.preferredHeight = 0;
                }

                if (topLE.minHeight <= 0) {
                    topPanel.gameObject.SetActive(false);
                }
                else {
                    topPanel.transform.SetAsFirstSibling();
                }

                topIndex += 1;

                if (topIndex > List.Count - 1) {
                    topIndex = List.Count - 1;
                    break;
                }
            }

            // Pass 4, the reverse: while the top edge is below the start of the row at topIndex,
            // that row is destroyed, the top spacer grows to cover from its start upward, and
            // topIndex steps down.
            while (scrollPosition + scrollerWindowHeight < List[topIndex].ScrollStartPosition - verticalLG.spacing) {

                if (List[topIndex].Prefab != null && List[topIndex].CellHeight > 0) {
                    Destroy(List[topIndex].Prefab.gameObject);
                    List[topIndex].Prefab.Remove();
                }

                topLE.minHeight = scrollerContentWindowHeight - List[topIndex].ScrollStartPosition - Padding.top + verticalLG.spacing;
                topLE.preferredHeight = scrollerContentWindowHeight - List[topIndex].ScrollStartPosition - Padding.top + verticalLG.spacing;

                if (topLE.minHeight > 0) {
                    topPanel.SetAsFirstSibling();
                    topPanel.gameObject.SetActive(true);
                }
                else {
                    topPanel.gameObject.SetActive(false);
                }

                topIndex -= 1;

                if (topIndex < 0) {
                    topIndex = 0;
                    break;
                }
            }

            // TopVisibleIndex only ever moves to a measured row.
            if (List[topIndex].CellHeight != 0) {
                TopVisibleIndex = topIndex;
            }

        } catch (Exception e) {
            Debug.Log("ERROR - " + e.Message + Environment.NewLine + e.InnerException);
        }
    }

    int lastCount = 0;

    void CalculateRowHeight() {

        // Scans only when the count has changed. At most six unmeasured rows are started per call;
        // the next index then breaks the loop and zeroes lastCount, so the following frame scans
        // again.
        if (lastCount != List.Count) {

            lastCount = List.Count;

            int count = 0;

            for (int i = 0; i < List.Count; i++) {

                if (count > 5) {
                    lastCount = 0;
                    break;
                }

                if (List[i].hasCalculatedHeight)
                    continue;

                List[i].hasCalculatedHeight = true;

                // The list index is stored on the item before the cell is created from it.
                List[i].DataIndex = i;

                count += 1;

                var icell = Instantiate(List[i].InstancePrefab);

                icell.SetData(List[i]);

                icell.transform.SetParent(sizeCalculator, false);

                icell.OnSizeCalculated += Row_OnSizeCalculated;
            }
        }
    }

    float topHeight = 0;

    /// <summary>
    /// Runs once per row when its height is known; id is used as the List index, and the row's
    /// start is taken from row id-1's ScrollEndPosition, so that row needs its position first.
    /// </summary>
    void Row_OnSizeCalculated(ED_ScrollCellView row, float height, int id) {

        row.OnSizeCalculated -= Row_OnSizeCalculated;

        // Example: with Padding.bottom 10 and spacing 5, row 0 of height 40 gets 10 and 55, and a
        // next row of height 60 gets 55 and 120.
        if (id == 0)
            row.SetScrollPositions(Padding.bottom, Padding.bottom + height + verticalLG.spacing);
        else
            row.SetScrollPositions(List[id - 1].ScrollEndPosition, List[id - 1].ScrollEndPosition + height + verticalLG.spacing);

        row.transform.SetParent(content, false);
        // Each measured row becomes the content's first child, so later rows sit above earlier
        // ones, and the top spacer is then moved back in front.
        row.transform.SetAsFirstSibling();

        topPanel.SetAsFirstSibling();

        this.height += height;

        // rows is raised only at the end of this call. Example: heights 40 and 60 with rows still
        // 1, spacing 5 and padding 10 on each side give 100 + 5 + 20 = 125.
        var scrollerContentHeight = this.height + verticalLG.spacing * rows;

        scrollerRect.sizeDelta = new Vector2(scrollerRect.sizeDelta.x, scrollerContentHeight + Padding.bottom + Padding.top);

        // A row that starts above the window's top edge is dropped at once, and its height plus
        // spacing is added to the top spacer.
        if (List[id].ScrollStartPosition > scrollPosition + scrollerWindowHeight) {
            row.Remove();
            Destroy(row.gameObject);
            topHeight += height + verticalLG.spacing;
            topLE.minHeight = topHeight;
            topLE.preferredHeight = topHeight;
            topPanel.SetAsFirstSibling();
            topPanel.gameObject.SetActive(true);
        }

        List[id].Prefab = row;
        rows += 1;
        // A refresh follows, so the index ranges take in the new row.
        RefreshScrollerPosition();
    }

}
