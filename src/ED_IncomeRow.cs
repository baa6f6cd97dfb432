/*
 * Displays one income entry in a list cell and lets the player open the related business or claim
 * the income. ED_IncomeRowItem carries the entry's display strings, numeric amounts, ids and the
 * owning screen. SetData copies that data onto the view, and the button listeners set up in Awake
 * read the copied fields when clicked, so a row must receive SetData before its buttons are used.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_IncomeRowItem : CellDataItem {
	public ED_IncomeScreen IncomeScreen;
	public ScreenStack ScreenData;
	public int BusinessId  { get; set; }
	public string BusinessName { get; set; }
	public string BusinessLocation { get; set; }
	public string Description { get; set; }
	public string When { get; set; }
	public string Credits { get; set; }
	public string Diamonds { get; set; }
	public int CreditsValue { get; set; }
	public int DiamondsValue { get; set; }
	public int TypeId { get; set; }
	public int RowId { get; set; }
}

public class ED_IncomeRow : ED_CellView {
	[HideInInspector]
	public int BusinessId;
	public Text BusinessName;
	public Text BusinessLocation;
	public Text Description;
	public Text When;
	public Text Credits;
	public Text Diamonds;
	public Button ViewBusinessButton;
	public Button ClaimIncomeButton;
	[HideInInspector]
	public ED_IncomeRowItem RowData;
	[HideInInspector]
	public ED_IncomeScreen IncomeScreen;
	[HideInInspector]
	public int CreditsValue { get; set; }
	[HideInInspector]
	public int DiamondsValue { get; set; }
	[HideInInspector]
	public int TypeId;
	[HideInInspector]
	public int RowId;
	[HideInInspector]
	public ScreenStack ScreenData;

	void Awake() {
		// The listeners read BusinessId and RowData when clicked, not when registered, so a reused
		// cell acts on whatever entry SetData last assigned.
		this.ViewBusinessButton.onClick.AddListener(() => { 
			ED_GreedCityManager.SelectedBusiness.Id = BusinessId;
			this.IncomeScreen.GoToScreen(ScreenName.BusinessMain, true);
		});
		this.ClaimIncomeButton.onClick.AddListener(() => {
			this.IncomeScreen.ClaimIncome(this.RowData);
		});
	}

	public override void SetData(CellDataItem data) {
		base.SetData(data);
		// The data must be an ED_IncomeRowItem; any other type leaves RowData null and the next
		// line throws.
		this.RowData = data as ED_IncomeRowItem;
		this.BusinessId = RowData.BusinessId;
		this.BusinessName.text = RowData.BusinessName;
		this.BusinessLocation.text = RowData.BusinessLocation;
		this.Description.text = RowData.Description;
		this.When.text = RowData.When;
		this.CreditsValue = RowData.CreditsValue;
		this.DiamondsValue = RowData.DiamondsValue;
		this.TypeId = RowData.TypeId;
		this.RowId = RowData.RowId;
		this.IncomeScreen = RowData.IncomeScreen;
		this.Credits.text = RowData.Credits;
		this.Diamonds.text = RowData.Diamonds;
		this.ScreenData = RowData.ScreenData;
	} 
}
