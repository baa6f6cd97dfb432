/*
 * Shows a paged list of customers who checked in at the business currently selected in
 * ED_GreedCityManager. Start records the screen and business in ScreenData before the base screen
 * starts. Each GetData call asks the server for one page, using the inherited _pageNumber.
 * OnCustomersRequestFinished turns each customer into an ED_PlayerInfoItem row and reloads the
 * scroller once the whole page is added. An empty page sets isEnd to mark the end of the list.
 * Profile pictures load in parallel: each row gets a blank texture at once, and ImageDownloaded
 * fills that same texture in place when its download finishes.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Newtonsoft.Json;

public class ED_BusinessCustomers : ED_LongListScreen
{
    [Header("PREFABS")]
    public ED_CellView RowPrefab;

    protected override void Start()
    {
        // ScreenData is built before base.Start so the base screen sees this screen's name and
        // selected business when it starts.
        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.BusinessCustomers;
        ScreenData.SelectedBusiness.Id = ED_GreedCityManager.SelectedBusiness.Id;
        ScreenData.SelectedBusiness.Name = ED_GreedCityManager.SelectedBusiness.Name;

        base.Start();

        Header.text = ED_GreedCityManager.SelectedBusiness.Name;
    }

    public override void Refresh()
    {
        base.Refresh();
    }

    public override void GetData()
    {
        base.GetData();

        // typeId=2 is sent as a fixed value with every page request, so only the page number
        // changes between calls.
        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/BusinessCustomers/" + ED_GreedCityManager.SelectedBusiness.Id + "?pageNumber=" + _pageNumber + "&typeId=2"), HTTPMethods.Get, OnCustomersRequestFinished);

        ED_Helper.HttpInfoAuthorized(request);       
    }

    void OnCustomersRequestFinished(HTTPRequest originalRequest, HTTPResponse response)
    {
        // Searching and loading state are cleared before the null check, so a failed or missing
        // response still ends the loading indicator.
        isSearching = false;
        FinishedLoading();

        if (response == null)
        {
            return;
        }
        else if (response.IsSuccess)
        {
            try
            {
                var customers = JsonConvert.DeserializeObject<List<Customer>>(response.DataAsText);

                // A page with no customers means the list is exhausted; isEnd is set and no rows
                // are added, so the scroller is not reloaded.
                if (customers.Count == 0)
                {
                    isEnd = true;
                    return;
                }

                for (int i = 0; i < customers.Count; ++i)
                {
                    ED_PlayerInfoItem dataItem = new ED_PlayerInfoItem();

                    dataItem.UserId = customers[i].Id;
                    dataItem.Alias = customers[i].Alias;
                    dataItem.ProfileURL = customers[i].Thumbnail;
                    // The check-in time is shown relative to now, for example "checked in 5
                    // minutes ago", based on the customer's DateTime.
                    dataItem.Message = String.Format("checked in {0}", ED_RelativeTimeConverter.GetLocalRelativeTime(customers[i].DateTime));
                    dataItem.Screen = this;
                    dataItem.Prefab = RowPrefab;

                    if (dataItem.ProfileURL != null)
                    {
                        // A blank 200x200 placeholder is created first so the row has a texture to
                        // show right away; the download later overwrites this same object.
                        dataItem.ProfileTexture = new Texture2D(200, 200);

                        if(dataItem.ProfileURL.StartsWith("https://graph"))
                        {
                            HTTPRequest request = new HTTPRequest(new Uri(dataItem.ProfileURL), false, true, ImageDownloaded);
                            // The placeholder texture rides along in Tag so ImageDownloaded knows
                            // which row's texture to fill without any lookup.
                            request.Tag = dataItem.ProfileTexture;
                            request.Send();
                        }
                        else
                        {
                            HTTPRequest request = new HTTPRequest(new Uri(dataItem.ProfileURL), ImageDownloaded);
                            request.Tag = dataItem.ProfileTexture;
                            request.Send();
                        }
                    }

                    list.AddRow(dataItem);
                }
                // The scroller is reloaded once per page, after all rows are added, rather than
                // once per row.
                list.ReloadScroller();
            }
            catch (Exception ex)
            {
                Debug.Log("ERROR: " + ex.Message);
            }
        }
    }

    void ImageDownloaded(HTTPRequest req, HTTPResponse resp)
    {
        switch (req.State)
        {
            // The request finished without any problem.
            case HTTPRequestStates.Finished:
                if (resp.IsSuccess)
                {
                    Texture2D tex = req.Tag as Texture2D;
                    // LoadImage replaces the placeholder's pixels and size with the decoded image,
                    // so every row holding this texture shows the new picture.
                    ImageConversion.LoadImage(tex, resp.Data);
                    
                    Debug.Log("isCache: " + resp.IsFromCache.ToString());

                }
                else // Internal server error
                    Debug.LogWarning(string.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
                        resp.StatusCode,
                        resp.Message,
                        resp.DataAsText));

                break;

            // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
            case HTTPRequestStates.Error:
                Debug.LogError("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
                break;

            // The request aborted, initiated by the user.
            case HTTPRequestStates.Aborted:
                Debug.LogWarning("Request Aborted!");
                break;

            // Connecting to the server is timed out.
            case HTTPRequestStates.ConnectionTimedOut:
                Debug.LogError("Connection Timed Out!");
                break;

            // The request didn't finished in the given time.
            case HTTPRequestStates.TimedOut:
                Debug.LogError("Processing the request Timed Out!");
                break;

        }
    }
    
}
