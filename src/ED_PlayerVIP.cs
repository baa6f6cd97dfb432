/*
 * Shows the selected player's businesses as a paged list, with a country header row before each
 * run of businesses from one country. Start copies the selected player into ScreenData, uses demo
 * values if the alias is empty, and starts the loading bar. Each GetData call asks for page
 * _pageNumber, and OnBusinessesFinished turns the JSON into header and business rows.
 */
using UnityEngine;
using System.Collections.Generic;
using BestHTTP;
using System;
using Newtonsoft.Json;

public class ED_PlayerVIP : ED_LongListScreen 
{
	/// <summary>
	/// The last country that got a header. It is kept across pages, so a country that carries on
	/// into the next page gets no second header.
	/// </summary>
	private string lastCountry = string.Empty;

	#region PREFABS
	[Header("PREFABS")]
	public ED_CellView HeaderPrefab;
    public ED_CellView RowPrefab;
    #endregion

	protected override void Start ()
	{
		ScreenData = new ScreenStack();
		ScreenData.Screen = ScreenName.PlayerProfileVIP;
		ScreenData.SelectedPlayer.Id = ED_GreedCityManager.SelectedPlayer.Id;
		ScreenData.SelectedPlayer.Alias = ED_GreedCityManager.SelectedPlayer.Alias;
		
		if (String.IsNullOrEmpty(ED_GreedCityManager.SelectedPlayer.Alias))
		{
			ED_GreedCityManager.SelectedPlayer.Alias = "DemoPlayer";
			ED_GreedCityManager.SelectedPlayer.Id = 3;
		}

		base.Start();
		TopMenuBar.StartLoading();
		Header.text = ED_GreedCityManager.SelectedPlayer.Alias;
	}

	public override void Refresh ()
	{
		base.Refresh ();
		GetData();
	}

	public override void GetData ()
	{
		base.GetData ();
		HTTPRequest request = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/PlayerVIP/" + ED_GreedCityManager.SelectedPlayer.Id + "?pageNumber=" + _pageNumber), HTTPMethods.Get, OnBusinessesFinished);
		ED_Helper.HttpInfoAuthorized(request);
	}

	private void OnBusinessesFinished(HTTPRequest originalRequest, HTTPResponse response)
	{
		isSearching = false;
		FinishedLoading();
		TopMenuBar.EndLoading();

		if (response == null)
			return;
		
		if (response.IsSuccess)
		{
			try
			{
				List<myBusinesses> businesses = JsonConvert.DeserializeObject<List<myBusinesses>>(response.DataAsText);
				// An empty page sets isEnd, which marks the end of the list, and leaves the rows
				// as they are.
				if (businesses.Count == 0)
				{
					isEnd = true;
					return;
				}
				for (int i = 0; i < businesses.Count; i++)
				{
					// A header is added each time Country changes. For example, countries A, A, B
					// give the headers A and B, with rows under each.
					if (lastCountry != businesses[i].Country)
					{
						lastCountry = businesses[i].Country;
						ED_BusinessHeaderDataItem headerItem = new ED_BusinessHeaderDataItem ();
						headerItem.Name = businesses[i].Country;
						headerItem.Prefab = HeaderPrefab;
						list.AddRow (headerItem);	
					}
					ED_BusinessInfoItem item = new ED_BusinessInfoItem ();
					item.BusinessId = businesses[i].Id;
					item.BusinessName = businesses[i].Name;
					item.Description = businesses[i].OrderBy;
					item.Location = businesses[i].Location;
					item.Prefab = RowPrefab;
					item.Screen = this;
					list.AddRow (item);
				}
                list.ReloadScroller();
            }
			catch (Exception e)
			{
				Debug.Log("ERROR: " + e.InnerException);
			}
		}
	}
}
