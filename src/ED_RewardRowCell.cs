/*
 * Shows one reward row. SetData casts the item to Collectables, keeps its ids and date on the
 * cell, and fills the name, description, credit and diamond labels.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using frame8.Logic.Misc.Visual.UI;

public class ED_RewardRowCell : ED_CellView
{
    /// <summary>
    /// Id and TypeId stay at -1 until SetData copies them from the row.
    /// </summary>
    [HideInInspector]
    public int Id = -1;
    [HideInInspector]
    public int TypeId = -1;
    [HideInInspector]
    public DateTime DateTime;

    public Text RewardName;
    public Text RewardDescription;
    public Text Credits;
    public Text Diamonds;

    public Button ClaimButton;

    public Collectables RowData;

    private void Awake()
    {
        ClaimButton.onClick.AddListener(() =>
        {

        });
    }

    public override void SetData(CellDataItem data)
    {
        base.SetData(data);

        RowData = data as Collectables;

        this.TypeId = RowData.TypeId;
        this.Id = RowData.Id;
        this.DateTime = RowData.DateTime;

        RewardName.text = RowData.Name;
        RewardDescription.text = RowData.Description;
        Credits.text = string.Format("+{0}", RowData.Credits);
        // Singular wording applies only to exactly one, so 1 shows "+1 diamond" while 0 or 3 show
        // "+0 diamonds" and "+3 diamonds".
        if (RowData.Diamonds == 1)
            Diamonds.text = string.Format("+{0} diamond", RowData.Diamonds);
        else
            Diamonds.text = string.Format("+{0} diamonds", RowData.Diamonds);
    }
}
