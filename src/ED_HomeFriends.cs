/*
 * A paged list screen of the current player's friends. Start fills the screen-stack entry with the
 * current player before the base start runs, then shows that player's alias as the header. GetData
 * asks the server for the page numbered by _pageNumber; the callback turns each returned follower
 * into a row item, starts a profile-image download for it, adds the rows and reloads the scroller
 * once. An empty page sets isEnd instead.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using SimpleJSON;
using System;
using BestHTTP;
using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.Logic.Misc.Visual.UI.MyListView;

public class ED_HomeFriends : ED_LongListScreen
{

    [Header("PREFABS")]
    public ED_CellView RowPrefab;


    protected override void Start()
    {
        // The entry names the QuickFriends screen and the current player before base.Start runs,
        // so it is already set when the base start executes.
        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.QuickFriends;

        ScreenData.SelectedPlayer.Id = ED_GreedCityManager.Player.Id;
        ScreenData.SelectedPlayer.Alias = ED_GreedCityManager.Player.Alias;


        base.Start();


        Header.text = ED_GreedCityManager.Player.Alias;
    }

    public override void Refresh()
    {
        base.Refresh();
    }

    public override void GetData()
    {
        base.GetData();

        if (MainMenuBar != null)
            MainMenuBar.StartLoading();

        HTTPRequest requestFromServer = new HTTPRequest(new System.Uri(ED_Globals.GreedURL
        + "API/Friends/" + ED_GreedCityManager.Player.Id + "?pageNumber=" + _pageNumber), HTTPMethods.Get, OnFriendRequestFinished);

        ED_Helper.HttpInfoAuthorized(requestFromServer, 2);


    }



    private void OnFriendRequestFinished(HTTPRequest originalRequest, HTTPResponse response)
    {

        // Search and loading state are cleared first, so a null or failed response also ends
        // loading.
        isSearching = false;
        FinishedLoading();

        if (response == null)
        {
            return;
        }


        if (response.IsSuccess)
        {
            try
            {
                List<PlayerFollowersV2> models = JsonConvert.DeserializeObject<List<PlayerFollowersV2>>(response.DataAsText);

                // An empty page marks the end of the list and adds no rows.
                if (models.Count == 0)
                {
                    isEnd = true;
                    return;
                }

                for (int i = 0; i < models.Count; i++)
                {
                    ED_PlayerInfoItem item = new ED_PlayerInfoItem();
                    item.UserId = models[i].UserId;
                    item.Alias = models[i].Alias;
                    item.ProfileURL = models[i].ImageUrl;
                    // The follow time is shown in local time as day, full month name and
                    // four-digit year.
                    item.Message = string.Format("friends since {0}", models[i].FollowDateTime.ToLocalTime().ToString("d MMMM, yyyy"));
                    item.Screen = this;
                    item.Prefab = RowPrefab;

                    if (item.ProfileURL != null)
                    {
                        // A 128x128 texture is put on the item now and handed to the download
                        // callback through the request Tag, so the row can show that texture
                        // object straight away.
                        item.ProfileTexture = new Texture2D(128, 128);
                        HTTPRequest request = new HTTPRequest(new System.Uri(item.ProfileURL), ED_Helper.ImageDownloaded);
                        request.Tag = item.ProfileTexture;
                        request.Send();
                    }


                    list.AddRow(item);
                }
                list.ReloadScroller();
            }
            catch (Exception ex)
            {
                // Errors are only logged; rows added before the error stay in the list, but the
                // scroller is not reloaded for them.
                Debug.Log("ERROR: " + ex);
            }
        }
    }


}
