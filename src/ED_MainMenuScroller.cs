/*
 * Supplies an EnhancedScroller with cards from DataCards, choosing the balance prefab for
 * ED_BalancePanel entries and the check-in prefab for all others. Adding a check-in card re-sorts
 * the list and reloads the scroller, and LateUpdate then reloads it again on a later frame.
 */
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;

public class ED_MainMenuScroller : MonoBehaviour, IEnhancedScrollerDelegate
{
	[Header("SCROLLER")]
	public EnhancedScroller Scroller;
	public ED_BalanceCard BalancePrefab;
	public ED_CheckinAvailableCard CheckinAvailablePrefab;
	public List<CellDataItem> DataCards = new List<CellDataItem>();

	private int _reloadScrollerFrameCountLeft = -1;
	// Use this for initialization
	void Start()
	{
		Scroller.Delegate = this;
	}
	
	/// <summary>
	/// The card has size 303 and priority 2; CellOrderingClass decides where it sits after sorting.
	/// </summary>
	public void AddAvailableCheckInCard()
	{
		ED_CheckInAvailablePanel availablePanel = new ED_CheckInAvailablePanel();
		availablePanel.CellSize = 303;
		availablePanel.Priority = 2;
		DataCards.Add(availablePanel);
		IComparer<CellDataItem> cellComparer = new CellOrderingClass();
		DataCards.Sort(cellComparer);
		ReloadScroller();
	}

	public void ReloadScroller()
	{
		// ReloadData runs while the rect's height is float.MaxValue, and the real size is put back
		// right after.
		RectTransform scrollerRect = Scroller.GetComponent<RectTransform>();
		Vector2 originalSizeDelta = scrollerRect.sizeDelta;
		scrollerRect.sizeDelta = new Vector2(originalSizeDelta.x, float.MaxValue);
		Scroller.ReloadData();
		scrollerRect.sizeDelta = originalSizeDelta;
		_reloadScrollerFrameCountLeft = 1;
	}
	
	#region EnhancedScroller Handlers
	public int GetNumberOfCells(EnhancedScroller scroller)
	{
		return DataCards.Count;
	}
	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		return DataCards[dataIndex].CellSize;
	}

	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		ED_CellView cellView;
		if (DataCards[dataIndex] is ED_BalancePanel)
		{
			cellView = scroller.GetCellView(BalancePrefab) as ED_BalanceCard;
		}
		else
		{
			cellView = scroller.GetCellView(CheckinAvailablePrefab) as ED_CheckinAvailableCard;
		}
		cellView.SetData(DataCards[dataIndex]);
		return cellView;
	}

	#endregion

	/// <summary>
	/// With the counter at 1, the first LateUpdate only decrements it to 0; the next one reloads
	/// twice and leaves it at -1, which stops further reloads until ReloadScroller sets it again.
	/// </summary>
	private void LateUpdate()
	{
		if (_reloadScrollerFrameCountLeft != -1)
		{
			if (_reloadScrollerFrameCountLeft < 1)
			{
				Scroller.ReloadData();
				Scroller.ReloadData();
			}
			_reloadScrollerFrameCountLeft --;
		}
	}
}
