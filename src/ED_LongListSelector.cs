using CallaRel;

/// <summary>
/// The long list of ED_LongListScreen: as ED_LongListAutoSizeSelector, but each row keeps the
/// height in its CellSize instead of being measured.
/// </summary>
public class ED_LongListSelector : ED_LongListAutoSizeSelector, IED_EnhancedScrollerDelegate
{
    public new float GetCellViewSize(ED_EnhancedScroller scroller, int dataIndex) { return Data[dataIndex].CellSize; }
}
