/*
 * ED_PlayerButtonRowItem carries the texts, a number and a target screen for one row, and
 * ED_PlayerButtonRow shows it. SetData copies the item into the Text fields and stores its Screen
 * and GoToScreen; the button listener, added once in Awake, reads those fields at click time, so a
 * reused row navigates to the target of the item it last showed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_PlayerButtonRowItem : CellDataItem
{
    public string Row1 { get; set; }
    public string Row2 { get; set; }
    public long Value { get; set; }
    public string ValueDescription { get; set; }
    public string BottomBarMessage { get; set; }
    public bool showOrdinal { get; set; }
    public ScreenName GoToScreen { get; set; }

    public bool showDash { get; set; }

    public ED_Screen Screen { get; set; }

}

public class ED_PlayerButtonRow : ED_CellView
{
    [HideInInspector]
    public ED_PlayerButtonRowItem RowData;

    public Text Row1;
    public Text Row2;
    public Text Value;
    public Text ValueSuffix;
    public Text ValueDescription;
    public Text BottomBarMessage;
    private ScreenName GoToScreen;
    private ED_Screen Screen;
    public Button Button;

    void Awake()
    {
        Button.onClick.AddListener(() => { Screen.GoToScreen(GoToScreen, true); });
    }

    public override void SetData(CellDataItem data)
    {
        base.SetData(data);
        RowData = data as ED_PlayerButtonRowItem;

        Row1.text = RowData.Row1;
        Row2.text = RowData.Row2;
       
        Value.text = RowData.Value.ToString();
        showOrdinal = RowData.showOrdinal;
        if (showOrdinal)
            ValueSuffix.text = ED_Helper.OrdinalOnly(RowData.Value);
        else
            ValueSuffix.text = "";

        // The dash replaces the number after it was written, but the suffix is still set, so with
        // both flags on, a value of 3 shows "-" followed by the ordinal suffix for 3.
        if (RowData.showDash)
            Value.text = "-";
        
        ValueDescription.text = RowData.ValueDescription;
        BottomBarMessage.text = RowData.BottomBarMessage;

        Screen = RowData.Screen;
        GoToScreen = RowData.GoToScreen;


    }

    bool showOrdinal = false;

 

}
