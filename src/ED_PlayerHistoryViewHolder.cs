/*
 * Holds the display model of one history row and the view holder that binds it to the row's UI.
 * CollectViews finds each Text, Image and the button component by child path under the row root,
 * and UpdateFromModel copies a model's strings, icon and business id into them. The scroller calls
 * it for visible rows and for the hidden measuring entry.
 */
using frame8.Logic.Misc.Visual.UI.MyScrollRect;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using UnityEngine;
using UnityEngine.UI;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Other.Extensions;

public class ED_PlayerHistoryItemModel
{
    public int BusinessId { get; set; }
    public string BusinessName { get; set; }
    public string Message { get; set; }
    public string Value { get; set; }
    public string ValueAppendix { get; set; }

    public string Status { get; set; }
    public string DayOfWeek { get; set; }
    public string DateString { get; set; }
    public string TimeString { get; set; }

    public Sprite IconSprite { get; set; }

    public bool HasPendingVisualSizeChange { get; set; }

    /// <summary>
    /// Row index, written by the scroller when the row is bound.
    /// </summary>
    public int itemIndexId = 0;
    public ED_PlayerHistoryItemModel()
    {
        HasPendingVisualSizeChange = true;
    }
}

public class ED_PlayerHistoryViewHolder : BaseItemViewsHolder
{
    public Text Status;
    public Text Day;
    public Text Date;
    public Text Time;

    public Text Who;
    public Text Message;
    public Text Value;
    public Text ValuePrefix;

    public Image Icon;
    public Button button;
    public ED_PlayerHistoryButton Button;
    public ContentSizeFitter contentSizeFitter { get; private set; }

    public override void CollectViews()
    {
        base.CollectViews();

        contentSizeFitter = root.GetComponent<ContentSizeFitter>();
        contentSizeFitter.enabled = false; // The adapter will constantly do the forced rebuild for the dummy entry, use only 'manual' layout


        root.GetComponentAtPath("RightPanel/Who", out Who);
        root.GetComponentAtPath("RightPanel/What", out Message);
        root.GetComponentAtPath("RightPanel/Panel/Amount", out Value);
        root.GetComponentAtPath("RightPanel/Panel/Type", out ValuePrefix);

        root.GetComponentAtPath("LeftPanel/Icon", out Icon);
        root.GetComponentAtPath("LeftPanel/status", out Status);
        root.GetComponentAtPath("LeftPanel/Day", out Day);
        root.GetComponentAtPath("LeftPanel/Date", out Date);
        root.GetComponentAtPath("LeftPanel/Time", out Time);

        root.GetComponentAtPath("", out Button);
    }


    public void UpdateFromModel(ED_PlayerHistoryItemModel model)
    {
        Who.text = model.BusinessName;
        Message.text = model.Message;
        // An empty or null message hides its Text, so the measured row height leaves it out.
        if (string.IsNullOrEmpty(model.Message))
            Message.gameObject.SetActive(false);
        else
            Message.gameObject.SetActive(true);

        Value.text = model.Value;
        ValuePrefix.text = model.ValueAppendix;

        Icon.sprite = model.IconSprite;
        Status.text = model.Status;
        Day.text = model.DayOfWeek;
        Date.text = model.DateString;
        Time.text = model.TimeString;

        // The row's button keeps the entry's business id.
        Button.businessId = model.BusinessId;
    }

}
