/*
 * Drives the business-card screen: it fetches the three cards (attack, defense, reward) currently
 * in play on the selected business and shows the chosen one, or lists the player's own cards of
 * that type so one can be played. Business-card and available-card downloads, as well as the play
 * request, go through BestHTTP callbacks, and their responses are parsed with Newtonsoft JSON. The
 * callbacks and the three Select*Card methods share selectedCardType, isOwner and the per-type
 * cached details. Each request is tagged with the card type active when it was sent, so a late
 * response lands in the right type's cache even if the user has switched tabs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using Good.Json;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

public class ED_BusinessCardScreen : ED_ScreenOverlay {
	
	public ED_BusinessScreen BusinessScreen;

	public ED_MiniCard AttackCard;
	public ED_MiniCard DefenseCard;
	public ED_MiniCard RewardCard;
	public Text MainHeader;
	public Text MainDescription;
	public RectTransform SelectionArrow;
	public Transform ViewCard;
	public ED_PlayCardPanel PlayCardPanel;
	public Transform CardsPanel;

	[Header("CARD LOGOS")]
	public Image CardLogo;
	public Sprite AttackLogo;
	public Sprite DefenseLogo;
	public Sprite RewardLogo;

	[Header("CARD COLORS")]
	public Color AttackColor;
	public Color DefenseColor;
	public Color RewardColor;
	public Image BackgroundPanelColor;
	public Image SelectionArrowColor;

	[Header("CARD PLAYED BY")]
	public ED_CardPlayedBy PlayedBy;
	
	/// <summary>
	/// Set from the business-cards response. Ownership splits the card types: owners may play only
	/// defense and reward cards on their business, and non-owners only attack cards.
	/// </summary>
	private bool isOwner = true;

	//card selection panel
	private ED_PlayCardPanelDetails attackCardPanelDetails = new ED_PlayCardPanelDetails();
	/// <summary>
	/// Together with its neighbours, caches the text and button label shown on PlayCardPanel for
	/// each card type, so switching tabs or starting a play can reuse them.
	/// </summary>
	private ED_PlayCardPanelDetails defenseCardPanelDetails = new ED_PlayCardPanelDetails();
	private ED_PlayCardPanelDetails rewardCardPanelDetails = new ED_PlayCardPanelDetails();

	[Header("PREFABS")]
	public ED_CardItem BusinessCardItem;

	[Header("Card Item Icons")]
	public Sprite BusinessIcon;
	public Sprite CreditsDiamondsIcon;
	public Sprite CustomerIcon;
	public Sprite DiscountIcon;
	public Sprite OwnerIcon;
	public Sprite ProductIcon;
	public Sprite TimerIcon;

	[Header("STARS")]
	public Sprite Stars1;
	public Sprite Stars2;
	public Sprite Stars3;
	public Sprite Stars4;
	public Sprite Stars5;

	/// <summary>
	/// Card in play on the business for each slot, replaced whenever a business-cards response is
	/// parsed; CardId 0 is treated as an empty slot by the Select*Card methods.
	/// </summary>
	private CardDetails attackCardDetails = new CardDetails();
	private CardDetails defenseCardDetails = new CardDetails();
	private CardDetails rewardCardDetails = new CardDetails();

	/// <summary>
	/// The player's own available cards per type; SelectCard checks their counts to decide between
	/// opening the picker and sending the player to the store.
	/// </summary>
	private CardOwnerCardDetails attackOwnerDetails = new CardOwnerCardDetails();
	private CardOwnerCardDetails defenseOwnerDetails = new CardOwnerCardDetails();
	private CardOwnerCardDetails rewardOwnerDetails = new CardOwnerCardDetails();

	public Transform CardPanel;

	//select your card panel
	[Header("SELECT CARD")]
	public Transform SelectCardPanel;
	public Transform SelectCardPopupPanel;
	public CanvasGroup SelectCardCanvas;
	public ED_LongListAutoSizeSelector SelectCardList;
	public ED_AvailableCard AvailableCardPrefab;

	/// <summary>
	/// Drives the fade of the select-card popup; Update advances it every frame towards
	/// isSelectCardShowing.
	/// </summary>
	FadeTimer SelectCardTimer = new FadeTimer();

	/// <summary>
	/// The numeric values are sent to the server in the available-cards URL and reused as the byte
	/// TypeId on each listed card.
	/// </summary>
	enum SelectedCardType { Attack = 1, Defense = 2, Reward = 3 }

	SelectedCardType selectedCardType = SelectedCardType.Attack;

	/// <summary>
	/// Target visibility of the select-card popup; the panel itself is only deactivated by Update
	/// after the fade reaches zero.
	/// </summary>
	bool isSelectCardShowing = false;

	protected override void Start () {
		
		base.Start ();

		RefreshStart ();
	}

	/// <summary>
	/// Resets the screen and starts loading the selected business's cards; SelectAttackCard runs
	/// again from LoadData once the response arrives, so this first call only shows placeholder
	/// state.
	/// </summary>
	public void RefreshStart() {

		//refresh my list
		SelectCardList.Data = new SmallList<CellDataItem>();

		SelectAttackCard ();

		// With no selected business (Id 0), fixed business and player ids are assigned so the
		// request below still has a business to load.
		if (ED_GreedCityManager.SelectedBusiness.Id == 0) {

			ED_GreedCityManager.SelectedBusiness.Id = 45289;
			ED_GreedCityManager.SelectedPlayer.Id = 3;
		}
		
		ViewCard.gameObject.SetActive (false);
		
		GetBusinessCards (ED_GreedCityManager.SelectedBusiness.Id);

		SelectCardPanel.gameObject.SetActive (false);
	}

	/// <summary>
	/// Builds a GET for the cards in play on one business and hands it to
	/// ED_Helper.HttpInfoAuthorized; OnRequestFinished receives the result.
	/// </summary>
	private void GetBusinessCards (int businessId) {

		HTTPRequest request = new HTTPRequest (new System.Uri (ED_Globals.GreedURL + "API/CardsBusiness/" +  businessId), HTTPMethods.Get, OnRequestFinished);

		// Add headers
		ED_Helper.HttpInfoAuthorized(request);
	}

	/// <summary>
	/// A null response returns silently; a failed status or an exception while parsing is only
	/// logged, leaving the previous card state on screen.
	/// </summary>
	private void OnRequestFinished(HTTPRequest originalRequest, HTTPResponse response) {

		if (response == null) return;
			
		if (response.IsSuccess) {

			try {

				LoadData (response.DataAsText);
				
			} catch (System.Exception ex) {

				Debug.Log ("ERROR: " + ex.Message);
			}
		} 
		else {

			Debug.Log ("RESPONSE: " + response.DataAsText);
		}
	}

	/// <summary>
	/// Swaps the in-play view for PlayCardPanel in its loading state, then requests the player's
	/// available cards of the current type for the selected business.
	/// </summary>
	private void GetMyCards () {

		CardsPanel.gameObject.SetActive (false);
		PlayCardPanel.gameObject.SetActive (true);

		switch (selectedCardType) 
		{
			case SelectedCardType.Attack : PlayCardPanel.Loading ("ATTACK CARDS"); 
				break; 
			case SelectedCardType.Defense : PlayCardPanel.Loading ("DEFENSE CARDS"); 
				break; 
			case SelectedCardType.Reward : PlayCardPanel.Loading ("REWARD CARDS"); 
				break; 
		};

		// Example: reward cards on business 7 request "API/CardsMyAvailable/3?businessId=7".
		HTTPRequest request = new HTTPRequest (new System.Uri (ED_Globals.GreedURL + "API/CardsMyAvailable/" +  (int)selectedCardType + "?businessId=" + ED_GreedCityManager.SelectedBusiness.Id), HTTPMethods.Get, OnRequestMyCardsFinished);

		// The tag records which type this request was for, because selectedCardType may change
		// before the response arrives.
		request.Tag = selectedCardType;

		// Add headers
		ED_Helper.HttpInfoAuthorized(request);
	}

	/// <summary>
	/// Stores the response in the slot of the type the request was sent for, fills that type's
	/// panel text and, when there are cards, rebuilds the picker list; then refreshes PlayCardPanel
	/// for whichever type is selected now.
	/// </summary>
	private void OnRequestMyCardsFinished(HTTPRequest originalRequest, HTTPResponse response) {

		if (response == null) return;
		
		if (response.IsSuccess) {

			try {

				// Any exception here, including a missing CardDetails list, is caught below and
				// only logged.
				var results = JsonConvert.DeserializeObject<CardOwnerCardDetails>(response.DataAsText);

				SelectCardList.Data.Clear ();

				// Cases differ only in the caches they write and the wording; with zero cards the
				// button becomes "OPEN SHOP" and the picker list stays cleared.
				switch ((SelectedCardType)originalRequest.Tag) 
				{
					case SelectedCardType.Attack : 

						attackOwnerDetails = results;

						attackCardPanelDetails.Header = "ATTACK CARDS";
						attackCardPanelDetails.CardsAvailable = attackOwnerDetails.CardDetails.Count;

						if (attackOwnerDetails.CardDetails.Count > 0) {

							attackCardPanelDetails.Description = string.Format ("you have <b>{0} {1}</b> available to attack this business", attackOwnerDetails.CardDetails.Count, attackOwnerDetails.CardDetails.Count == 1 ? "card" : "cards");
							attackCardPanelDetails.ButtonName = "SELECT CARD";

							ListAvailableCards (results, 1);

							SelectCardList.ReloadScroller ();

						} else {

							attackCardPanelDetails.Description = "you have no cards available, perform check-ins to unlock new cards or visit the shop";
							attackCardPanelDetails.ButtonName = "OPEN SHOP";
						}

						break; 
						
					case SelectedCardType.Defense : 

						defenseOwnerDetails = results;

						defenseCardPanelDetails.Header = "DEFENSE CARDS";
						defenseCardPanelDetails.CardsAvailable = defenseOwnerDetails.CardDetails.Count;


						if (defenseOwnerDetails.CardDetails.Count > 0) {

							defenseCardPanelDetails.Description = string.Format ("you have <b>{0} {1}</b> available to help protect your business", defenseOwnerDetails.CardDetails.Count, defenseOwnerDetails.CardDetails.Count == 1 ? "card" : "cards");
							defenseCardPanelDetails.ButtonName = "SELECT CARD";

							ListAvailableCards (results, 2);

							SelectCardList.ReloadScroller ();

						} else {

							defenseCardPanelDetails.Description = "you have no cards available, perform check-ins to unlock new cards or visit the shop";
							defenseCardPanelDetails.ButtonName = "OPEN SHOP";
						}

						break; 
						
					case SelectedCardType.Reward : 

						
						rewardOwnerDetails = results;

						rewardCardPanelDetails.Header = "REWARD CARDS";
						rewardCardPanelDetails.CardsAvailable = rewardOwnerDetails.CardDetails.Count;


						if (rewardOwnerDetails.CardDetails.Count > 0) {

							rewardCardPanelDetails.Description = string.Format ("you have <b>{0} {1}</b> available to help increase your rewards", rewardOwnerDetails.CardDetails.Count, rewardOwnerDetails.CardDetails.Count == 1 ? "card" : "cards");
							rewardCardPanelDetails.ButtonName = "SELECT CARD";

							ListAvailableCards (results, 3);

							SelectCardList.ReloadScroller ();

						} else {

							rewardCardPanelDetails.Description = "you have no cards available, perform check-ins to unlock new cards or visit the shop";
							rewardCardPanelDetails.ButtonName = "OPEN SHOP";
						}

						break; 
				};

				// Uses the current tab, not the request's tag, so a response for another tab
				// updates its cache without replacing what PlayCardPanel shows.
				switch (selectedCardType) 
				{
					case SelectedCardType.Attack : 
						PlayCardPanel.UpdateDetails (attackCardPanelDetails);
						break; 
						
					case SelectedCardType.Defense : 
						PlayCardPanel.UpdateDetails (defenseCardPanelDetails);
						break; 
						
					case SelectedCardType.Reward : 
						PlayCardPanel.UpdateDetails (rewardCardPanelDetails);
						break; 
				};
				
			} catch (System.Exception ex) {

				Debug.Log ("ERROR: " + ex.Message);
			}
		} 
		else {

			Debug.Log ("RESPONSE: " + response.DataAsText);
		}
	}

	/// <summary>
	/// Turns each owned card into a picker row: the first card item becomes the row description and
	/// the remaining items become the icon lines, while the thumbnail is downloaded separately into
	/// a texture the row already holds.
	/// </summary>
	private void ListAvailableCards (CardOwnerCardDetails myCards, byte typeId) {

		SelectCardList.Data.Clear ();

		for (int i = 0; i < myCards.CardDetails.Count; i++) {

			ED_AvailableCardItem _card = new ED_AvailableCardItem();

			_card.CardId = myCards.CardDetails[i].CardId;
			_card.CardName = myCards.CardDetails[i].Name;
			_card.Prefab = AvailableCardPrefab;

			// Under 48 hours the time is shown in hours, otherwise in whole days by integer
			// division: 1 gives "1 hour", 47 gives "47 hours", 50 gives "2 days", 72 gives "3
			// days".
			if (myCards.CardDetails[i].HoursInPlay < 48)
				_card.TimeInPlay = string.Format ("{0} <size=24><b>{1}</b></size>", myCards.CardDetails[i].HoursInPlay, myCards.CardDetails[i].HoursInPlay == 1 ? "hour" : "hours");
			else
				_card.TimeInPlay = string.Format ("{0} <size=24><b>{1}</b></size>", myCards.CardDetails[i].HoursInPlay / 24, myCards.CardDetails[i].HoursInPlay / 24 == 1 ? "day" : "days");

			// A card with no items gets no description set.
			if (myCards.CardDetails[i].CardItems.Count > 0)
				_card.CardDescription = string.Format ("{0} <b>{1}</b> {2}", myCards.CardDetails[i].CardItems[0].Prefix.RemoveLineEndings(), myCards.CardDetails[i].CardItems[0].BoldValue, myCards.CardDetails[i].CardItems[0].Suffix.RemoveLineEndings());
			
			_card.BusinessCardScreen = this;
			
			_card.TypeId = typeId;
			
			// Ranks outside 1 to 5 leave Stars unset.
			switch (myCards.CardDetails[i].Rank) 
			{ 
				case 1 : _card.Stars = Stars1; break;
				case 2 : _card.Stars = Stars2; break; 
				case 3 : _card.Stars = Stars3; break; 
				case 4 : _card.Stars = Stars4; break; 
				case 5 : _card.Stars = Stars5; break; 
			}

			_card.CardItems = new List<CardItem> ();

			// Starts at index 1 because item 0 was already used as the description above.
			if (myCards.CardDetails[i].CardItems.Count > 1) {

				for (int b = 1; b < myCards.CardDetails[i].CardItems.Count; b++) {

					CardItem cardItem = new CardItem ();

					cardItem.Description = string.Format ("{0} <b>{1}</b> {2}", myCards.CardDetails [i].CardItems [b].Prefix.RemoveLineEndings(), myCards.CardDetails [i].CardItems [b].BoldValue, myCards.CardDetails [i].CardItems [b].Suffix.RemoveLineEndings());

					// Icons are matched by exact path string; an unmatched path leaves the item
					// without an icon.
					switch (myCards.CardDetails [i].CardItems[b].CardItemIcon) {
						
					case "/Assets/Cards/business.png": cardItem.Icon = BusinessIcon; break; 

					case "/Assets/Cards/CreditsDiamonds.png": cardItem.Icon = CreditsDiamondsIcon; break; 

					case "/Assets/Cards/customer2.png": cardItem.Icon = CustomerIcon; break; 

					case "/Assets/Cards/discount.png": cardItem.Icon = DiscountIcon; break; 

					case "/Assets/Cards/owner.png": cardItem.Icon = OwnerIcon; break; 

					case "/Assets/Cards/Product.png": cardItem.Icon = ProductIcon; break; 

					case "/Assets/Cards/timer.png": cardItem.Icon = TimerIcon; break; 

					}

					_card.CardItems.Add (cardItem);
				}
			}

			// Thumbnails are optional; without one the row keeps no texture.
			if (myCards.CardDetails[i].ImageThumbnail != null) {
				
				if (myCards.CardDetails[i].ImageThumbnail.EndsWith (".gif")) {
					
					// Cuts the three characters after the last dot and appends "png", so
					// "img/card.gif" becomes "img/card.png".
					myCards.CardDetails[i].ImageThumbnail = myCards.CardDetails[i].ImageThumbnail.Remove (myCards.CardDetails[i].ImageThumbnail.LastIndexOf (".") + 1, 3);

					myCards.CardDetails[i].ImageThumbnail = myCards.CardDetails[i].ImageThumbnail + "png";
				}

				// A 128x128 placeholder is created first so the row can reference the texture
				// before the download finishes.
				_card.CardTexture = new Texture2D (128, 128);
			
				_card.CardTexture.wrapMode = TextureWrapMode.Clamp;
			
				// The texture travels as the request's Tag so ED_Helper.ImageDownloaded can fill
				// this row's texture when the image arrives.
				HTTPRequest request = new HTTPRequest (new System.Uri (myCards.CardDetails[i].ImageThumbnail), ED_Helper.ImageDownloaded);

				request.Tag = _card.CardTexture;

				request.Send();
			}

			SelectCardList.AddRow (_card);
		}
	}

	/// <summary>
	/// Parses the business-cards response, updates all three slots, then returns the view to the
	/// attack tab.
	/// </summary>
	private void LoadData (string response) {

		var results = JsonConvert.DeserializeObject<BusinessCardsOwner>(response);

		GetCardInPlayData (results);

		SelectAttackCard ();
	}

	/// <summary>
	/// For each slot, a PlayerCardId above 0 means a card is in play: its stars are set and its
	/// image is loaded by a coroutine that shows the mini card when done; otherwise the mini card
	/// is hidden at once. The response's DefenceCard spelling is used as it stands.
	/// </summary>
	private void GetCardInPlayData (BusinessCardsOwner results) {
		
		isOwner = results.isBusinessOwner;

		if (results.BusinessCards.AttackCard.PlayerCardId > 0) {

			AttackCard.Stars = results.BusinessCards.AttackCard.Rank;

			//separate process to download our image while we set the rest.
			StartCoroutine (GetCardImage (results.BusinessCards.AttackCard.CardImage, AttackCard));

		} else {

			AttackCard.isCardShowing = false;
			AttackCard.UpdateCardShowing ();
		}
		
		if (results.BusinessCards.DefenceCard.PlayerCardId > 0) {
			
			DefenseCard.Stars = results.BusinessCards.DefenceCard.Rank;
			
			StartCoroutine (GetCardImage (results.BusinessCards.DefenceCard.CardImage, DefenseCard));

		} else {

			DefenseCard.isCardShowing = false;
			DefenseCard.UpdateCardShowing ();
		}
		
		if (results.BusinessCards.RewardCard.PlayerCardId > 0) {
			
			RewardCard.Stars = results.BusinessCards.RewardCard.Rank;
			
			StartCoroutine (GetCardImage (results.BusinessCards.RewardCard.CardImage, RewardCard));

		} else {

			RewardCard.isCardShowing = false;
			RewardCard.UpdateCardShowing ();
		}
		
		// The details are stored after the mini cards are updated, so the Select*Card call that
		// follows reads the new values.
		attackCardDetails = results.BusinessCards.AttackCard;
		defenseCardDetails = results.BusinessCards.DefenceCard;
		rewardCardDetails = results.BusinessCards.RewardCard;
	}

	/// <summary>
	/// Downloads a card image with WWW and shows it on the given mini card once loaded.
	/// </summary>
	IEnumerator GetCardImage(string url, ED_MiniCard card) {

		Texture2D texture = new Texture2D(128, 128, TextureFormat.ARGB32, false, false);

		// Same ".gif" to ".png" rewrite as for the picker thumbnails.
		if (url.EndsWith (".gif")) {
			
			url = url.Remove (url.LastIndexOf (".") + 1, 3);
			
			url = url + "png";
		}

		WWW www = new WWW(url);

		// Suspends the coroutine until the download completes.
		yield return www;

		texture.wrapMode = TextureWrapMode.Clamp;

		www.LoadImageIntoTexture(texture);

		// Unity's LoadImageIntoTexture resizes the texture to the downloaded image, so the rect
		// uses the resulting size; the pivot is the centre and 100 pixels map to one unit.
		card.CardIcon.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100);

		card.isCardShowing = true;

		card.UpdateCardShowing ();
	}

	/// <summary>
	/// Switches to the attack tab: clears previous item rows, highlights the attack mini card,
	/// recolours the panel, then shows either the card in play or, for non-owners, the player's
	/// available attack cards.
	/// </summary>
	public void SelectAttackCard () {

		cleanupPanel ();

		selectedCardType = SelectedCardType.Attack;

		AttackCard.UpdateCard (true);
		DefenseCard.UpdateCard (false);
		RewardCard.UpdateCard (false);
		
		CardLogo.sprite = AttackLogo;
		
		BackgroundPanelColor.color = AttackColor;
		SelectionArrowColor.color = AttackColor;

		// These offsets place the selection arrow under the attack mini card; the other tabs use
		// 500/-500 and 833/-163.
		SelectionArrow.offsetMin = new Vector2 (167, SelectionArrow.offsetMin.y);
		SelectionArrow.offsetMax = new Vector2 (-829, SelectionArrow.offsetMax.y);
		
		// A nonzero CardId means an attack card is in play, which is shown instead of the player's
		// own cards.
		if (attackCardDetails.CardId != 0) {
			
			MainHeader.text = attackCardDetails.Name.ToUpper ();
			
			if (attackCardDetails.CardItems.Count > 0)
				MainDescription.text = string.Format ("{0} <b>{1}</b> {2}", attackCardDetails.CardItems [0].Prefix.RemoveLineEndings(), attackCardDetails.CardItems [0].BoldValue, attackCardDetails.CardItems [0].Suffix.RemoveLineEndings());
			
			ShowCardInPlay (attackCardDetails);
			
		} else {

			PlayedBy.gameObject.SetActive (false);

			// Owners cannot attack their own business, so only a message is shown and no request
			// is made.
			if (isOwner) {
				
				MainHeader.text = "ATTACK CARDS";
				MainDescription.text = "You cannot play attack cards on your own business.";

			} else {

				GetMyCards ();
			}

		} 
		
		// The view-card control is only available while a card is in play.
		ViewCard.gameObject.SetActive (attackCardDetails.CardId != 0);

		RefreshOtherScreens ();

		// Publishes the shown card's id, or 0 when the slot is empty, for use by other screens.
		ED_GreedCityManager.SelectedCardId = attackCardDetails.CardId;
	}
	
	/// <summary>
	/// Flags the business, home and empire screens to reload their data, since card changes can
	/// affect what they show.
	/// </summary>
	private void RefreshOtherScreens () {
		
		BusinessScreen.RefreshBusinessInfo = true;
	
		ED_GreedCityManager.RefreshHomeScreen = true;

		ED_GreedCityManager.RefreshEmpireScreen = true;
	}

	/// <summary>
	/// Mirrors SelectAttackCard for the defense slot, with the ownership rule reversed.
	/// </summary>
	public void SelectDefenseCard () {

		cleanupPanel ();

		selectedCardType = SelectedCardType.Defense;

		AttackCard.UpdateCard (false);
		DefenseCard.UpdateCard (true);
		RewardCard.UpdateCard (false);

		CardLogo.sprite = DefenseLogo;

		BackgroundPanelColor.color = DefenseColor;

		SelectionArrowColor.color = DefenseColor;
		SelectionArrow.offsetMin = new Vector2 (500, SelectionArrow.offsetMin.y);
		SelectionArrow.offsetMax = new Vector2 (-500, SelectionArrow.offsetMax.y);

		if (defenseCardDetails.CardId != 0) {

			MainHeader.text = defenseCardDetails.Name.ToUpper();

			if (defenseCardDetails.CardItems.Count > 0)
				MainDescription.text = string.Format ("{0} <b>{1}</b> {2}", defenseCardDetails.CardItems[0].Prefix.RemoveLineEndings(), defenseCardDetails.CardItems[0].BoldValue, defenseCardDetails.CardItems[0].Suffix.RemoveLineEndings());

			ShowCardInPlay (defenseCardDetails);

		} else {
			PlayedBy.gameObject.SetActive (false);

			// Only the owner may defend, so only the owner triggers the available-cards request.
			if (isOwner) {
				
				MainHeader.text = "LOADING YOUR AVAILABLE CARDS...";
				MainDescription.text = "";
				GetMyCards ();
				
			} else {

				MainHeader.text = "DEFENSE CARDS";
				MainDescription.text = "You cannot play defense cards on other players businesses.";
			}
		}

		ViewCard.gameObject.SetActive (defenseCardDetails.CardId != 0);

		RefreshOtherScreens ();

		ED_GreedCityManager.SelectedCardId = defenseCardDetails.CardId;
	}

	/// <summary>
	/// Mirrors SelectDefenseCard for the reward slot; here too only the owner may load cards to
	/// play.
	/// </summary>
	public void SelectRewardCard () {

		cleanupPanel ();
		
		selectedCardType = SelectedCardType.Reward;

		AttackCard.UpdateCard (false);
		DefenseCard.UpdateCard (false);
		RewardCard.UpdateCard (true);

		CardLogo.sprite = RewardLogo;

		BackgroundPanelColor.color = RewardColor;

		SelectionArrowColor.color = RewardColor;
		SelectionArrow.offsetMin = new Vector2 (833, SelectionArrow.offsetMin.y);
		SelectionArrow.offsetMax = new Vector2 (-163, SelectionArrow.offsetMax.y);

		if (rewardCardDetails.CardId != 0) {

			MainHeader.text = rewardCardDetails.Name.ToUpper();

			if (rewardCardDetails.CardItems.Count > 0)
				MainDescription.text = string.Format ("{0} <b>{1}</b> {2}", rewardCardDetails.CardItems[0].Prefix.RemoveLineEndings(), rewardCardDetails.CardItems[0].BoldValue, rewardCardDetails.CardItems[0].Suffix.RemoveLineEndings());

			ShowCardInPlay (rewardCardDetails);

		} else {

			PlayedBy.gameObject.SetActive (false);
			
			if (isOwner) {
				
				MainHeader.text = "LOADING YOUR AVAILABLE CARDS...";
				MainDescription.text = "";
				GetMyCards ();
				
			} else {

				MainHeader.text = "REWARD CARDS";
				MainDescription.text = "You cannot play reward cards on other players businesses.";
			}
		}

		ViewCard.gameObject.SetActive (rewardCardDetails.CardId != 0);

		RefreshOtherScreens ();

		ED_GreedCityManager.SelectedCardId = rewardCardDetails.CardId;
	}

	/// <summary>
	/// Restores the in-play view and destroys the item rows created by ShowCardInPlay, so repeated
	/// tab switches do not stack rows; Unity destroys them at the end of the frame.
	/// </summary>
	private void cleanupPanel () {

		CardsPanel.gameObject.SetActive (true);
		PlayCardPanel.gameObject.SetActive (false);

		// Collects every ED_CardItem child of CardPanel.
		ED_CardItem[] items = CardPanel.GetComponentsInChildren<ED_CardItem> ();
		
		foreach (ED_CardItem item in items) {

			Destroy (item.gameObject);
		}
	}

	/// <summary>
	/// Fills the "played by" block from the card and adds one row per card item after the first,
	/// because the first item is already shown as MainDescription.
	/// </summary>
	private void ShowCardInPlay (CardDetails cardDetails) {

		if (!PlayedBy.isActiveAndEnabled)
			PlayedBy.gameObject.SetActive (true);

		PlayedBy.PlayerId = cardDetails.PlayedByUserId;
		PlayedBy.Alias.text = cardDetails.PlayerAlias;
		// Missing dates fall back to the current time.
		PlayedBy.DatePlayed = cardDetails.DatePlayed ?? DateTime.Now; 
		PlayedBy.DateValidUntil = cardDetails.ValidUntilDateTime ?? DateTime.Now;
		PlayedBy.isEnabled = true;

		PlayedBy.UpdateDetails (cardDetails.PlayerThumbnail);

		//NOTE: Skip the first one as the first item is already the description.
		for (int i = 1; i < cardDetails.CardItems.Count; i++) {

			// Each row is cloned from the BusinessCardItem prefab.
			ED_CardItem item = GameObject.Instantiate (BusinessCardItem);

			// Passing false keeps the prefab's local layout instead of preserving its world
			// position under the new parent.
			item.transform.SetParent (CardPanel, false);

			item.Description.text = string.Format ("{0} <b>{1}</b> {2}", cardDetails.CardItems[i].Prefix.RemoveLineEndings(), cardDetails.CardItems[i].BoldValue, cardDetails.CardItems[i].Suffix.RemoveLineEndings());

			// Same path-to-icon mapping as the picker list; unmatched paths keep the prefab's
			// sprite.
			switch (cardDetails.CardItems[i].CardItemIcon) {

				case "/Assets/Cards/business.png": item.Icon.sprite = BusinessIcon; break; 

				case "/Assets/Cards/CreditsDiamonds.png": item.Icon.sprite = CreditsDiamondsIcon; break; 

				case "/Assets/Cards/customer2.png": item.Icon.sprite = CustomerIcon; break; 

				case "/Assets/Cards/discount.png": item.Icon.sprite = DiscountIcon; break; 

				case "/Assets/Cards/owner.png": item.Icon.sprite = OwnerIcon; break; 

				case "/Assets/Cards/Product.png": item.Icon.sprite = ProductIcon; break; 

				case "/Assets/Cards/timer.png": item.Icon.sprite = TimerIcon; break; 
			}
		}
	}

	/// <summary>
	/// Opens the picker tinted in the current type's colour, or, with no cards of that type, sends
	/// the player to the store.
	/// </summary>
	public void SelectCard () {

		isSelectCardShowing = true;

		switch (selectedCardType) 
		{
			case SelectedCardType.Attack : 
						if (attackOwnerDetails.CardDetails.Count > 0)
							SelectCardPopupPanel.GetComponent<Image> ().color = AttackColor;
						else {
							isSelectCardShowing = false;
							BusinessScreen.GoToScreen (ScreenName.Store, true);
						}
						break; 

			case SelectedCardType.Defense : 
						if (defenseOwnerDetails.CardDetails.Count > 0)
							SelectCardPopupPanel.GetComponent<Image> ().color = DefenseColor;
						else {
							isSelectCardShowing = false;
							BusinessScreen.GoToScreen (ScreenName.Store, true);
						}
						break; 

			case SelectedCardType.Reward : 
						if (rewardOwnerDetails.CardDetails.Count > 0)
							SelectCardPopupPanel.GetComponent<Image> ().color = RewardColor;
						else {
							isSelectCardShowing = false;
							BusinessScreen.GoToScreen (ScreenName.Store, true);
						}
						break; 
		} 

		// Activated even in the store case; since isSelectCardShowing is then false, Update
		// deactivates the panel again once the fade is at zero.
		SelectCardPanel.gameObject.SetActive (true);
	}

	public void CancelSelectCard () {

		isSelectCardShowing = false;
	}

	/// <summary>
	/// Each frame moves the popup fade towards isSelectCardShowing over 0.17 seconds and applies it
	/// as canvas alpha.
	/// </summary>
	public override void Update() {

		base.Update ();
	
		SelectCardTimer.UpdateTransition (Time.deltaTime, TimeSpan.FromSeconds (0.17f), isSelectCardShowing);
		
		SelectCardCanvas.alpha = SelectCardTimer.TransitionPosition;
		
		// Deactivates the panel only when fully faded out and not requested, so a fade-out can
		// finish before the panel disappears.
		if (SelectCardTimer.TransitionPosition == 0f && SelectCardPanel.gameObject.activeSelf && !isSelectCardShowing) {
				
			SelectCardPanel.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Closes the picker, shows the "playing" state, and posts the chosen card and the selected
	/// business to the server.
	/// </summary>
	public void PlayCardOnBusiness (int CardId, string cardName) {

		isSelectCardShowing = false;

		LoadingCardBeingPlayed (cardName);

		PlayCard playCard = new PlayCard ();

		playCard.BusinessId = ED_GreedCityManager.SelectedBusiness.Id;

		playCard.CardId = CardId;

		// The body is the JSON of PlayCard with BusinessId and CardId.
		string json = JsonConvert.SerializeObject(playCard);

		HTTPRequest request = new HTTPRequest (new System.Uri (ED_Globals.GreedURL + "API/CardsBusiness/"), HTTPMethods.Post, OnRequestPlayCardFinished);

		// Tagged with the current type so the response can tell whether the user is still on that
		// tab.
		request.Tag = selectedCardType;

		// Add headers
		ED_Helper.HttpInfoAuthorized(request, json);
	}

	/// <summary>
	/// Writes the "playing the card" text into the current type's cached panel details and shows it
	/// through PlayCardPanel.PlayCard.
	/// </summary>
	private void LoadingCardBeingPlayed (string cardName) {
		
		switch (selectedCardType) 
		{
			case SelectedCardType.Attack :

				attackCardPanelDetails.Header = "ATTACK CARDS";
				attackCardPanelDetails.Description = string.Format ("playing the <b>{0}</b> card on this business", cardName); break; 
			
			case SelectedCardType.Defense : 
				
				defenseCardPanelDetails.Header = "DEFENSE CARDS";
				defenseCardPanelDetails.Description = string.Format ("playing the <b>{0}</b> card on this business", cardName); break; 

			case SelectedCardType.Reward : 

				rewardCardPanelDetails.Header = "REWARD CARDS";
				rewardCardPanelDetails.Description = string.Format ("playing the <b>{0}</b> card on this business", cardName); break; 
		} 
		
		switch (selectedCardType) 
		{
		case SelectedCardType.Attack : 
			
			PlayCardPanel.PlayCard (attackCardPanelDetails);
			break; 
			
		case SelectedCardType.Defense : 
			
			PlayCardPanel.PlayCard (defenseCardPanelDetails);
			break; 
			
		case SelectedCardType.Reward : 
			
			PlayCardPanel.PlayCard (rewardCardPanelDetails);
			break; 
		};
	}

	/// <summary>
	/// The response carries the business's updated cards; all three slots are refreshed, but the
	/// tab is only redrawn if the user still has the type that was played selected.
	/// </summary>
	private void OnRequestPlayCardFinished(HTTPRequest originalRequest, HTTPResponse response) {
		
		// Runs before the null check so the loading state ends even without a response.
		FinishedLoading ();

		if (response == null) return;
		
		if (response.IsSuccess) {
			
			try {

				var results = JsonConvert.DeserializeObject<BusinessCardsOwner>(response.DataAsText);

				GetCardInPlayData (results);

				var requestedCardType = (SelectedCardType)originalRequest.Tag;

				// If the user switched tabs meanwhile, their current view is left untouched.
				if (requestedCardType == selectedCardType) {

					switch (requestedCardType) 
					{
						case SelectedCardType.Attack : SelectAttackCard(); 
							// An optional server message is shown with the played card's name as
							// its title.
							if (results.PopMessage != null) 
								ED_Helper.ShowMessageBox (results.BusinessCards.AttackCard.Name, results.PopMessage, "Ok"); 
							break; 
						
						case SelectedCardType.Defense : SelectDefenseCard();
							if (results.PopMessage != null) 
								ED_Helper.ShowMessageBox (results.BusinessCards.DefenceCard.Name, results.PopMessage, "Ok"); 
							break; 
						
						case SelectedCardType.Reward :	SelectRewardCard();
							if (results.PopMessage != null) 
								ED_Helper.ShowMessageBox (results.BusinessCards.RewardCard.Name, results.PopMessage, "Ok"); 
							break; 
					}
				}
				
			} catch (System.Exception ex) {

				Debug.Log ("ERROR " + ex.Message);
			}
		} 
		else { 
			
			Debug.Log ("FAILED STATUS: " + response.StatusCode);
			Debug.Log ("FAILED: " + response.DataAsText);
		}
	}
}
