/*
 * A drop-down list row view: CollectViews finds the row's label and button under its root, and
 * UpdateFromModel copies the model's name to the label and passes the model to the button.
 */
using frame8.Logic.Misc.Other.Extensions;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.MonoBehaviours;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using UnityEngine;
using UnityEngine.UI;

public class ED_DropDownListViewHolder : BaseItemViewsHolder
{
    Text Name;
    ED_DropDownListButton Button;

    public override void CollectViews()
    {
        base.CollectViews();
        root.GetComponentAtPath("Text", out Name);
        root.GetComponentAtPath("", out Button);
    }

    /// <summary>
    /// Depends on CollectViews having run first, since it assigns the Name and Button fields
    /// written here.
    /// </summary>
    public virtual void UpdateFromModel(ED_DropDownListItemModel model)
    {
        Name.text = model.Name;
        Button.Model = model;
    }
}
