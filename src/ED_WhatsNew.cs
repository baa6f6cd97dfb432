/*
 * Fetches the change notes for the current app version and shows them as one unpaged list grouped
 * under headers. Start configures the screen and shows the loading indicator, GetData sends the
 * request, and the callback clears the loading state before it builds the rows.
 */
using UnityEngine;
using System.Collections.Generic;
using BestHTTP;
using System;
using Newtonsoft.Json;

public class ChangeLog {
	public string Group { get; set; }
	public string Item { get; set; }
}

public class ED_WhatsNew : ED_LongListAutoSizeScreen {
	[Header("PREFABS")]
	public ED_CellView HeaderPrefab;
	public ED_CellView RowPrefab;

	protected override void Start () {
		this.ScreenData = new ScreenStack();
		this.ScreenData.Screen = ScreenName.WhatsNew;
		Firebase.Analytics.FirebaseAnalytics.SetCurrentScreen("Update", "What's New");
		base.Start();
		isPagingEnabled = false;
		TopMenuBar.StartLoading();
	}

	public override void GetData()	{
		base.GetData();
		HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/WhatsNew/" + ED_GreedCityManager.VersionNum), 
			HTTPMethods.Get, OnWhatsNewFinished);
		ED_Helper.HttpInfoAuthorized(request, 2);
	}

	void OnWhatsNewFinished(HTTPRequest originalRequest, HTTPResponse response) {
		// Loading state is cleared before any checks, so a null or failed response still ends the
		// loading indicator.
		isSearching = false;
		FinishedLoading();
		TopMenuBar.EndLoading();
		if (response == null) return;
		
		if(response.IsSuccess) {
			try {
				List<ChangeLog> changeLog = JsonConvert.DeserializeObject<List<ChangeLog>>(response.DataAsText);
				string group = "";
				foreach (ChangeLog item in changeLog) {
					// A header is added each time the group differs from the previous item's
					// group: groups A, A, B give header A, two rows, header B, one row.
					if (group != item.Group) {
						group = item.Group;
						ED_DefaultHeaderItem header = new ED_DefaultHeaderItem();
						header.Prefab = this.HeaderPrefab;
						header.Description = item.Group;
						list.AddRow(header);
					}
					ED_WhatsNewItem row = new ED_WhatsNewItem();
					row.Description = item.Item;
					row.Prefab = RowPrefab;
					
					list.AddRow(row);
				}
				
				list.ReloadScroller();
			} catch (Exception ex) {
				Debug.Log("ERROR: " + ex.Message);
			}
		}
	}
}
