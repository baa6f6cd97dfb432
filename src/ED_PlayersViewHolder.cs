/*
 * Binds one player row. CollectViews finds the alias text, info text, remote image and row button
 * by their paths under the row root. UpdateFromModel refills them from a model each time the
 * holder is shown for an item.
 */
using frame8.Logic.Misc.Other.Extensions;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.Logic.Misc.Visual.UI.MyUIScrollbar;
using frame8.ScrollRectItemsAdapter.MultiplePrefabsExample;
using frame8.ScrollRectItemsAdapter.Util;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

    public class ED_PlayersViewHolder : BaseItemViewsHolder
    {

        private Text Name;
        private Text Description;
        private RemoteImageBehaviour RemoteImage;
        private ED_PlayerRowButton Button;

        #region Setup

        public override void CollectViews()
        {
            base.CollectViews();

            root.GetComponentAtPath("Player Details/Alias", out Name);

            root.GetComponentAtPath("Player Details/Info", out Description);

            root.GetComponentAtPath("Profile Pic/Profile/Image", out RemoteImage);

            root.GetComponentAtPath("", out Button);
        }
        #endregion

        #region Update from model
        public virtual void UpdateFromModel(ED_PlayersItemModel model)
        {
            Name.text = model.Name;

        // The date is converted to local time and printed as day without leading zero, full month
        // name and four-digit year.
        Description.text = string.Format("since {0}",  model.SortByDate.ToLocalTime().ToString("d MMMM, yyyy"));

            RemoteImage.Load(model.ImageURL, true);

        // The button takes the current id and alias, so a recycled row acts on the player it now
        // shows.
        Button.UserId = model.UserId;
        Button.Alias = model.Name;
          
        }
    #endregion
}
