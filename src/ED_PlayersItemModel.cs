/*
 * Per-row model that the players scroller builds from each player entry and the view holder
 * displays.
 */
using System;
using frame8.ScrollRectItemsAdapter.Util;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using UnityEngine;
using UnityEngine.UI;



    public class ED_PlayersItemModel
    {
        public int UserId;
        public string Name;
        public DateTime SortByDate;
        public string ImageURL;
    }
