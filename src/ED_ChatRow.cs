/*
 * Fills one chat row from an ED_ChatRowItem with the message text and timestamp; for the player's
 * own messages it also shows a sent or read tick sprite.
 */
using EnhancedUI.EnhancedScroller;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ED_ChatRow : ED_ScrollCellView
{
    public Text Message;
    public Text DateTime;
    public Image Checks;
    public Sprite Sent;
    public Sprite Read;

    ED_ChatRowItem RowData;
    bool isMine = false;

    public override void SetData(ED_ScrollCellDataItem data)
    {
        base.SetData(data);
        RowData = data as ED_ChatRowItem;

        Message.text = RowData.Message;
        DateTime.text = RowData.DateTime;
        isMine = RowData.isMine;

        if (isMine)
        {
            if (RowData.Sent)
                Checks.sprite = Sent;
            // Checked after Sent, so a message that is both sent and read shows the read sprite.
            if (RowData.Read)
                Checks.sprite = Read;
        }
    }
}
