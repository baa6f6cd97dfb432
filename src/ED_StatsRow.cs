/*
 * Shows one statistic row of a business screen. ED_StatsRowItem holds the row's data, and
 * ED_StatsRow copies it into its views in SetData, styling the description by the sign of Value.
 * The row's button, when visible, sends a follow request for the selected business and then shows
 * the returned follow state and follower count. Those new texts are written back into RowData, so
 * setting the same item again shows them.
 */
using System;
using BestHTTP;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class ED_StatsRowItem: CellDataItem
{
    public int BusinessId { get; set; }
    public int Value { get; set; }
    public string Description { get; set; }
    public string ButtonName { get; set; }
    public bool ButtonVisible { get; set; }
    public Sprite Icon { get; set; }
    /// <summary>
    /// Screen whose loading indicator is shown while a follow request runs.
    /// </summary>
    public ED_BusinessScreen Screen { get; set; }
}

public class ED_StatsRow : ED_CellView
{

    [HideInInspector]
    public int BusinessId;

    [HideInInspector]
    public ED_StatsRowItem RowData;
    public Text Description;
    public Text ButtonName;
    public Button InfoButton;    
    public Image Icon;
    [HideInInspector]
    public int Value;
    public Font Default;
    public Font Bold;

    ED_BusinessScreen Screen;

    void Awake()
    {
        InfoButton.onClick.AddListener(() =>
        {
            // The button is disabled and dimmed to 40% alpha until the answer, so only one request
            // is in flight.
            InfoButton.interactable = false;            
            ButtonName.color = new Color(1, 1, 1, 0.4f);

            // Uses ED_GreedCityManager.SelectedBusiness.Id, not the row's BusinessId.
            var request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/FollowBusiness/" + ED_GreedCityManager.SelectedBusiness.Id), HTTPMethods.Put, OnFollowRequestFinished);            
            ED_Helper.HttpInfoAuthorized(request, JsonConvert.SerializeObject(ED_GreedCityManager.SelectedBusiness.Id));
            Screen.Loading(true);
        });
    }

    private void OnFollowRequestFinished(HTTPRequest originalRequest, HTTPResponse response)
    {
        // The button and loading indicator are restored before the answer is checked, so this also
        // happens for a missing or failed response.
        InfoButton.interactable = true;        
        ButtonName.color = new Color(1, 1, 1, 1);
        Screen.Loading(false);
        if (response == null)
        {                        
        }
        else if (response.IsSuccess)
        {
            try
            {                
                var followers = JsonConvert.DeserializeObject<Followers>(response.DataAsText);
                if (followers.isFollowing)
                    ButtonName.text = Language.Get("Unfollow", "BUSINESS");
                else
                    ButtonName.text = Language.Get("Follow", "BUSINESS");

                // Copied into RowData so the new label survives the row being set again.
                RowData.ButtonName = ButtonName.text;

                // One follower uses the "NumFollower" text, any other count "NumFollowers".
                if (followers.FollowingCount == 1)
                    RowData.Description = string.Format(Language.Get("NumFollower", "BUSINESS"), followers.FollowingCount);
                else
                    RowData.Description = string.Format(Language.Get("NumFollowers", "BUSINESS"), followers.FollowingCount);

                Description.text = RowData.Description;
            }
            catch (Exception e)
            {
                // A parse error is only logged; the label and description keep their previous
                // text.
                Debug.Log("ERROR: " + e.Message);
            }
        }
    }

    public override void SetData(CellDataItem data)
    {
        base.SetData(data);

        RowData = data as ED_StatsRowItem;
        BusinessId = RowData.BusinessId;

        Description.text = RowData.Description;
        ButtonName.text = RowData.ButtonName;
        Icon.sprite = RowData.Icon;
        Value = RowData.Value;
        Screen = RowData.Screen;

        // Zero shows in the default font and white, a positive value bold and green, a negative
        // value bold and red.
        if (Value == 0)
        {
            Description.font = Default;
            Description.color = Color.white;
        }            

        if (Value > 0)
        {
            Description.font = Bold;
            Description.color = Color.green;
        }

        if (Value < 0)
        {
            Description.font = Bold;
            Description.color = Color.red;
        }

        InfoButton.gameObject.SetActive(RowData.ButtonVisible);        
    }
}
