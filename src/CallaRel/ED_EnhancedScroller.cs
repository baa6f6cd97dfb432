using UnityEngine;
using EnhancedUI.EnhancedScroller;

namespace CallaRel
{
	#region Delegates

	/// <summary>
	/// Delegates used for this scroller
	/// </summary>
	public delegate void ScrollerScrolledDelegate (ED_EnhancedScroller scroller, Vector2 val, float scrollPosition);
	/// <summary>
	/// Both the cell index and the data index are passed because the provider contract treats them
	/// as separate values; handlers should not assume they are equal.
	/// </summary>
	public delegate void ScrollerSnappedDelegate (ED_EnhancedScroller scroller, int cellIndex, int dataIndex);
	/// <summary>
	/// The flag carries the tweening state the scroller has just switched to.
	/// </summary>
	public delegate void ScrollerTweeningChangedDelegate (ED_EnhancedScroller scroller, bool tweening);
	/// <summary>
	/// The flag carries the scrolling state the scroller has just switched to.
	/// </summary>
	public delegate void ScrollerScrollingChangedDelegate (ED_EnhancedScroller scroller, bool scrolling);
	/// <summary>
	/// No scroller argument is passed here, only the cell view.
	/// </summary>
	public delegate void CellViewVisibilityChangedDelegate(EnhancedScrollerCellView cellView);

	#endregion

	#region Interface

	/// <summary>
	/// This interface should be inherited from any class
	/// that needs to provide row/cell data to an EnhancedScroller.
	/// With it we can ask for the current number of cells
	/// and the size and content of each individual cell.
	/// </summary>
	public interface IED_EnhancedScrollerDelegate
	{
		// this function returns the number of cells in the scroller
		int GetNumberOfCells (ED_EnhancedScroller scroller);

		// Each cell in an EnhancedScroller can have a different size, this function
		// will be used to determine the size of the cell at a given dataIndex. This will
		// be the horizontal width if the scroller is set to horizontal, or the vertical
		// height if the scroller is set to vertical.
		float GetCellViewSize (ED_EnhancedScroller scroller, int dataIndex);

		// This function should return a cell for the scroller. This function is similar to
		// cellForRowAtIndexPath in the iOS API. The scroller simply asks the delegate for
		// a cell that represents the cell at the given data and cell indices. It is then the
		// responsibility of this controller to configure the cell.
		EnhancedScrollerCellView GetCellView (ED_EnhancedScroller scroller, int dataIndex, int cellIndex);
	}

	#endregion

	/// <summary>
	/// The project's scroller: the EnhancedScroller with a delegate that is handed this scroller.
	/// All cells are made (no virtualisation), so the last one loaded is the last one shown.
	/// </summary>
	public class ED_EnhancedScroller : EnhancedScroller, IEnhancedScrollerDelegate
	{
		IED_EnhancedScrollerDelegate _delegate;

		public new IED_EnhancedScrollerDelegate Delegate
		{
			get { return _delegate; }
			set { _delegate = value; base.Delegate = value == null ? null : this; }
		}

		public float ScrollPosition { get; set; }

		public int EndDataIndex { get { return (_delegate == null ? 0 : _delegate.GetNumberOfCells(this)) - 1; } }

		int IEnhancedScrollerDelegate.GetNumberOfCells(EnhancedScroller scroller) { return _delegate.GetNumberOfCells(this); }
		float IEnhancedScrollerDelegate.GetCellViewSize(EnhancedScroller scroller, int dataIndex) { return _delegate.GetCellViewSize(this, dataIndex); }
		EnhancedScrollerCellView IEnhancedScrollerDelegate.GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) { return _delegate.GetCellView(this, dataIndex, cellIndex); }
	}
}
