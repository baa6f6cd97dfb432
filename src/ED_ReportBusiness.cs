/*
 * Lets the user report the selected business as fake, duplicate or closed. Each button sends a PUT
 * of a ReportBusiness body carrying the business id and type id 1, 2 or 3. An overlay CanvasGroup
 * blocks input until the response returns.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using System;
using System.Net.Security;
using Newtonsoft.Json;
using BestHTTP;
public class ED_ReportBusiness : ED_Screen {

    /// <summary>
    /// Overlay that blocks touches while a report is in flight: alpha 1 with blocksRaycasts true
    /// covers the controls beneath.
    /// </summary>
    public CanvasGroup Disable;

    #region "INIT"
    protected override void Start() {
        base.Start();
       
        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.ReportBusiness;
        ScreenData.SelectedBusiness.Id = ED_GreedCityManager.SelectedBusiness.Id;
        ScreenData.SelectedBusiness.Name = ED_GreedCityManager.SelectedBusiness.Name;
        EnableScreen();
    }
#endregion

    private void EnableScreen() {
        Disable.alpha = 0;
        Disable.interactable = false;
        Disable.blocksRaycasts = false;
    }

    private void DisableScreen() {
        Disable.alpha = 1;
        Disable.interactable = true;
        Disable.blocksRaycasts = true;
    }

    #region "BUTTON PRESSES"
    public void ReportAsFake() {
        SubmitButtonPress(1);
    }

    public void ReportAsDuplicate() {
        SubmitButtonPress(2);
    }

    public void ReportAsClosed() {
        SubmitButtonPress(3);
    }

    /// <summary>
    /// The type id comes from the calling button: 1, 2 or 3. The business id is read from the
    /// global at press time, not from ScreenData.
    /// </summary>
    private void SubmitButtonPress(Int32 typeId) {
        MainMenuBar.StartLoading();
        DisableScreen();


        ReportBusiness report = new ReportBusiness();
        report.BusinessId = ED_GreedCityManager.SelectedBusiness.Id;
        report.ReportTypeId = typeId;
        

        HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/ReportBusiness"), HTTPMethods.Put, OnRequestFinished);
        ED_Helper.HttpInfoAuthorized(request, JsonConvert.SerializeObject(report));
    }

    void OnRequestFinished(HTTPRequest originalRequest, HTTPResponse response) {
        MainMenuBar.EndLoading();
        // The overlay is removed before the null check, so the screen is usable again even without
        // a response.
        EnableScreen();

        if (response == null) return;

        if (response.IsSuccess) {
            try {
                ED_Helper.ShowMessageBox("SUCCESS", "Details have been submitted for approval", "Ok");
            }
            catch (Exception e) {
                Debug.Log("ERROR: " + e.Message);
            }
        }
        else {
            Debug.Log("RESPONSE: " + response.DataAsText);
            ED_Helper.ShowMessageBox(response.Message, response.DataAsText, "Ok");
        }
    }
    #endregion

    /// <summary>
    /// Serialized by Newtonsoft as the PUT body.
    /// </summary>
    public class ReportBusiness
    {
        public Int32 BusinessId { get; set; }
        public Int32 ReportTypeId { get; set; }

    }
}
