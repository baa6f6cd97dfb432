/*
 * Requests quick news with authorized HTTP settings. On success, it adds a check-in card entry to
 * the ED_MainMenuScroller on the same GameObject and reloads that scroller. GetCheckInInfo relies
 * on Awake having already found the scroller.
 */
using BestHTTP;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class ED_CheckInsCard : MonoBehaviour {

    private ED_MainMenuScroller Scroller;
    private void Awake()
    {
        Scroller = this.transform.GetComponent<ED_MainMenuScroller>();
    }

    public void GetCheckInInfo()
    {
            HTTPRequest request = new HTTPRequest(new System.Uri(ED_Globals.GreedURL + "API/QuickNews"), HTTPMethods.Get, OnRequestFinished);
            ED_Helper.HttpInfoAuthorized(request);
    }

    void OnRequestFinished(HTTPRequest originalRequest, HTTPResponse response)
    {

        // A null response is only logged, and no card is added.
        if(response == null)
        {
            Debug.Log("no response");
            return;
        }
        if (response.IsSuccess)
        {
            NewsHeader model = JsonConvert.DeserializeObject<NewsHeader>(response.DataAsText);

            ED_CheckInAvailablePanel freeItem = new ED_CheckInAvailablePanel();
            // The cell size of 303 and the 5 available check-ins are fixed, whatever the server
            // returns.
            freeItem.CellSize = 303;
            freeItem.AvailableCheckins = 5;

            // The card and diamond counts are copied only when help is not shown. Otherwise the
            // panel keeps its own defaults.
            if (!model.showHelp)
            {
                freeItem.CheckinsToCard = model.Cards;
                freeItem.CheckinsToDiamond = model.Diamonds;
            }
            Scroller.DataCards.Add(freeItem);
            Scroller.ReloadScroller();
        }
        else
        {
            Debug.Log("ERROR CODE: " + response.StatusCode);
        }
    }
    
}
