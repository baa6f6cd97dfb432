using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// List cell for one business row. Its button opens BusinessMain for that row's business.
/// </summary>
public class ED_BusinessCellView : ED_CellView
{

    [HideInInspector]
    public int BusinessId;
    public Text BusinessName;
    public Text BusinessLocation;
    public Text Description;
    ED_BusinessInfoItem RowData;
    public Button ViewBusinessButton;
    private ED_Screen screen;

    void Awake() {
        // screen is only assigned in SetData, so the click handler depends on SetData having run
        // first. The id is written to the shared SelectedBusiness before navigating.
        ViewBusinessButton.onClick.AddListener(() => { ED_GreedCityManager.SelectedBusiness.Id = BusinessId; screen.GoToScreen(ScreenName.BusinessMain, true); });
    }
    /// <summary>
    /// Use this to populate your UI elements with the data object.
    /// For example the title of the cell, the image etc.
    /// </summary>
    public override void SetData(CellDataItem data)
    {
        base.SetData(data);

        // The cast gives null for any other item type, and the next line then throws.
        RowData = data as ED_BusinessInfoItem;

        BusinessId = RowData.BusinessId;
        BusinessName.text = RowData.BusinessName;
        BusinessLocation.text = RowData.Location;
        Description.text = RowData.Description;
        screen = RowData.Screen;
    }
}
