/*
 * Shows one card, either a card the player already owns or one drawn at random from a reward
 * claim, and animates it into view. Start picks the mode from the manager's Params, and Refresh
 * then calls GetCard, which sends the GET request for that mode. OnRequestFinished fills the
 * texts, stars and item rows from the JSON and starts GetCardImage. When the image arrives, that
 * coroutine sets isAnimating, and Update then drives the shared fadeIn timer: it slides the card
 * up in view mode, or turns the card back edge-on in pick mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase;
using Firebase.Analytics;
using Newtonsoft.Json;
using UnityEngine.UI;

public class ED_Card : ED_Screen
{
    /// <summary>
    /// Shared progress of the reveal animation; Update advances it each frame over 1.5 s in view
    /// mode and 0.5 s in pick mode.
    /// </summary>
    private FadeTimer fadeIn = new FadeTimer();
    /// <summary>
    /// Passed to fadeIn each frame. It becomes true only in GetCardImage after the image loads, and
    /// pick mode clears it again once the turn completes.
    /// </summary>
    private bool isAnimating = false;
    private ScreenType screenType = ScreenType.PickCard;
    private enum ScreenType
    {
        ViewCard,
        PickCard
    }
    /// <summary>
    /// Card type read from Params in pick mode: 1, 2 and 3 choose the attack, defense and reward
    /// backs. It is also sent as the typeId query value.
    /// </summary>
    private int typeId = -1;
    /// <summary>
    /// Claim id read from Params and placed in the CardPickRandom path; it stays -1 in view mode.
    /// </summary>
    private int cardRewardClaimsId = -1;
    /// <summary>
    /// Owned card to fetch in view mode, taken from ED_GreedCityManager.SelectedCardId.
    /// </summary>
    private int cardId = 0;
    public Text Header;
    public Text Description;
    public Image MainImage;
    public Image Star1;
    public Image Star2;
    public Image Star3;
    public Image Star4;
    public Image Star5;
    public Text TimeInPlayFor;
    public ED_CardItem CardItemPrefab;
    public Transform CardItemsTransform;
    public RectTransform CardRect;
    public Image CardBack;
    public Image CardTypeIcon;
    public Transform CardFront;
    
    #region Card Type Icons
    [Header("Card Type Icons")]
    public Sprite AttackIcon;
    public Sprite DefenseIcon;
    public Sprite RewardIcon;
    #endregion
    
    #region Card Back    
    [Header("Card Back")]
    public Sprite AttackBack;
    public Sprite DefenseBack;
    public Sprite RewardBack;
    #endregion
    
    #region Card Item Icons
    [Header("Card Item Icons")]
    public Sprite BusinessIcon;
    public Sprite CreditsDiamondsIcon;
    public Sprite CustomerIcon;
    public Sprite DiscountIcon;
    public Sprite OwnerIcon;
    public Sprite ProductIcon;
    public Sprite TimerIcon;
    #endregion

    /// <summary>
    /// The back is shown and the front hidden from the start, so none of the card's face appears
    /// until GetCardImage activates it.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        CardBack.enabled = true;
        CardFront.gameObject.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();

        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.ViewCard;   

        // A "CardClaimId" entry means the screen was opened to claim a card, and "CardTypeId" is
        // then read as well.
        if(ED_GreedCityManager.Params.ContainsKey("CardClaimId"))
        {
            screenType = ScreenType.PickCard;
            typeId = Convert.ToInt32(ED_GreedCityManager.Params["CardTypeId"]);          
            cardRewardClaimsId = Convert.ToInt32(ED_GreedCityManager.Params["CardClaimId"]);            
            CardBack.enabled = true;
            // Any other type id keeps whatever back sprite the prefab already has.
            if (typeId == 1)
                CardBack.sprite = AttackBack;            
            if(typeId == 2)
                CardBack.sprite = DefenseBack;            
            if(typeId == 3)
                CardBack.sprite = RewardBack;            
            ED_GreedCityManager.RefreshHomeScreen = true;
        }
        else
        {
            // View mode hides the back, because this card is not turned over; the loading
            // indicator started here is ended in GetCardImage.
            screenType = ScreenType.ViewCard;
            CardBack.enabled = false;
            TopMenuBar.StartLoading();
            cardId = ED_GreedCityManager.SelectedCardId;
        }
        Refresh();
        FirebaseAnalytics.SetCurrentScreen("Cards","View Card");
    }

    public override void Refresh()
    {
        base.Refresh();
        GetCard(cardId);
    }

    /// <summary>
    /// Only view mode uses the cardId argument. Pick mode builds its URL from cardRewardClaimsId
    /// and typeId, so claim 7 with type 2 gives API/CardPickRandom/7?typeId=2. Both modes route the
    /// response to OnRequestFinished, and any other screenType sends nothing.
    /// </summary>
    private void GetCard(int cardId)
    {
        switch (screenType)
        {
            case ScreenType.ViewCard:
                BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(new Uri(String.Format("{0}API/Cards/{1}?isCard=1", ED_Globals.GreedURL, cardId)), BestHTTP.HTTPMethods.Get, OnRequestFinished);
                ED_Helper.HttpInfoAuthorized(request);
                break;
            case ScreenType.PickCard:
                MainMenuBar.StartLoading();
                BestHTTP.HTTPRequest request2 = new BestHTTP.HTTPRequest(new Uri(String.Format("{0}API/CardPickRandom/{1}?typeId={2}", ED_Globals.GreedURL, cardRewardClaimsId, typeId)), BestHTTP.HTTPMethods.Get, OnRequestFinished);
                ED_Helper.HttpInfoAuthorized(request2);
                break;
            default:
                break;
        }
    }

    public override void Update()
    {
        base.Update();

        switch (screenType)
        {
            case ScreenType.ViewCard:
                // SmoothStep clamps its weight to 0..1, so the top offset eases from -1975 to
                // -19.5 and the bottom offset from -1758.45 to 150. At weight 0.5 they sit at
                // -997.25 and -804.225.
                fadeIn.UpdateTransition(Time.deltaTime, TimeSpan.FromSeconds(1.5), isAnimating);

                float top = Mathf.SmoothStep(-1975f, -19.5f, fadeIn.TransitionPosition);
                float bottom = Mathf.SmoothStep(-1758.45f, 150f, fadeIn.TransitionPosition);

                CardRect.offsetMax = new Vector2(CardRect.offsetMax.x, top);
                CardRect.offsetMin = new Vector2(CardRect.offsetMin.x, bottom);
                break;
            case ScreenType.PickCard:
                fadeIn.UpdateTransition(Time.deltaTime, TimeSpan.FromSeconds(0.5), isAnimating);
                // Rotates the card about Y from 0 to -90 degrees, so at the end the back is
                // edge-on to the camera.
                CardRect.localEulerAngles = new Vector3(0, Mathf.Lerp(0, -90, fadeIn.TransitionPosition), 0);

                // When the turn completes, the flag is cleared and the back is hidden, leaving the
                // front that GetCardImage already activated.
                if (isAnimating && fadeIn.TransitionPosition == 1f)
                {
                    isAnimating = false;
                    CardBack.enabled = false;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Handles the response for both modes. FinishedLoading runs first, so the loading state ends
    /// even when the response is null or fails. A non-success response only logs its body. Any
    /// exception while filling the UI is caught and logged, which leaves the screen partly filled.
    /// </summary>
    private void OnRequestFinished(BestHTTP.HTTPRequest originalRequest, BestHTTP.HTTPResponse response)
    {
        FinishedLoading();

        if (response == null)
            return;

        if (response.IsSuccess)
        {                       
            try
            {
                CardDetails data = JsonConvert.DeserializeObject<CardDetails>(response.DataAsText);                            
                Header.text = data.Name.ToUpper();
                
                Color rankColor = new Color(0, 0, 0, 1);
                string rankColorHex = "";

                // The card type sets a Color for the stars and a matching hex string used inside
                // rich-text color tags. An unknown type leaves the stars black and the tag color
                // empty.
                switch (data.CardTypeId)
                {
                    case 1:
                        rankColor = new Color(0.74509805f, 0, 0, 1);
                        rankColorHex = "#BE0000FF";
                        CardTypeIcon.sprite = AttackIcon;
                        break;
                    case 2:
                        rankColor = new Color(0, 0.58431375f, 0.7411765f, 1);
                        rankColorHex = "#0095BDFF";
                        CardTypeIcon.sprite = DefenseIcon;
                        break;
                    case 3:
                        rankColor = new Color(0, 0.58431375f, 0);
                        rankColorHex = "#009500FF";
                        CardTypeIcon.sprite = RewardIcon;
                        break;                   
                }
                // The first item becomes the main description, with a line break after its prefix.
                // The loop below skips that item and adds a row for each later one.
                if (data.CardItems.Count > 0)
                    Description.text = String.Format("{0} <color={1}><b>{2}</b></color> {3}", data.CardItems[0].Prefix + System.Environment.NewLine, rankColorHex, data.CardItems[0].BoldValue, data.CardItems[0].Suffix);
                    
                int count = 0;
                foreach(CardItems item in data.CardItems)
                {
                    if(count > 0)
                    {
                        ED_CardItem row = Instantiate(CardItemPrefab);
                        row.transform.SetParent(CardItemsTransform, false);

                        row.Description.text = String.Format("{0} <color={1}><b>{2}</b></color> {3}", item.Prefix, rankColorHex, item.BoldValue, item.Suffix);

                        // Icon paths are matched exactly and with case. An unmatched path keeps
                        // the prefab's sprite, which is still tinted black below.
                        switch (item.CardItemIcon)
                        {
                            case "/Assets/Cards/business.png":
                                row.Icon.sprite = BusinessIcon;
                                break;
                            case "/Assets/Cards/CreditsDiamonds.png":
                                row.Icon.sprite = CreditsDiamondsIcon;
                                break;
                            case "/Assets/Cards/customer2.png":
                                row.Icon.sprite = CustomerIcon;
                                break;
                            case "/Assets/Cards/discount.png":
                                row.Icon.sprite = DiscountIcon;
                                break;
                            case "/Assets/Cards/owner.png":
                                row.Icon.sprite = OwnerIcon;
                                break;
                            case "/Assets/Cards/Product.png":
                                row.Icon.sprite = ProductIcon;
                                break;
                            case "/Assets/Cards/timer.png":
                                row.Icon.sprite = TimerIcon;
                                break;                           
                        }
                        row.Icon.color = new Color(0, 0, 0, 1);
                    }
                    count++;
                }
                
                StartCoroutine(GetCardImage(data.CardImage));
                Star1.color = rankColor;
                Star2.color = rankColor;
                Star3.color = rankColor;
                Star4.color = rankColor;
                Star5.color = rankColor;                    

                // Star1 is always shown. Rank 3, for example, enables Star2 and Star3 and hides
                // Star4 and Star5.
                Star2.enabled = data.Rank >= 2;
                Star3.enabled = data.Rank >= 3;
                Star4.enabled = data.Rank >= 4;
                Star5.enabled = data.Rank >= 5;
                
                // Under 48 hours the count is shown in hours, singular only for 1. From 48 hours
                // on, integer division gives whole days: 50 hours show as 2 days, and so do 71
                // hours.
                if (data.HoursInPlay < 48)
                    TimeInPlayFor.text = String.Format("<size=60><b>{0}</b></size> {1}", data.HoursInPlay, data.HoursInPlay == 1 ? "hour" : "hours");
                else
                    TimeInPlayFor.text = String.Format("<size=60><b>{0}</b></size> {1}", data.HoursInPlay / 24, data.HoursInPlay / 24 == 1 ? "day" : "days");
            }
            catch (Exception e)
            {
                Debug.Log("ERROR: " + e.Message);
            }            
        }
        else
            Debug.Log("RESPONSE: " + response.DataAsText);
    }

    /// <summary>
    /// Downloads the card art, shows it, then starts the reveal. The 128x128 texture is replaced by
    /// LoadImageIntoTexture with the downloaded image and its size, and the sprite is centred at
    /// 100 pixels per unit. The WWW object lives in the www field so it can be yielded after the
    /// try block, because C# forbids yield return inside a try that has a catch.
    /// </summary>
    private IEnumerator GetCardImage(string url)
    {
        Texture2D texture = new Texture2D(128, 128, TextureFormat.ARGB32, false);
        
        try
        {
            if (url.EndsWith(".gif"))
            {
                // Swaps the extension after the last dot, so "card.gif" becomes "card.png". Only a
                // lowercase ".gif" ending matches.
                url = url.Remove(url.LastIndexOf(".") + 1, 3);
                url += "png";
            }

            www = new WWW(url);
        }
        catch (Exception ex)
        {
            Debug.Log("ERROR: " + ex.ToString());
        }

        yield return www;
        texture.wrapMode = TextureWrapMode.Clamp;
        www.LoadImageIntoTexture(texture);
        MainImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);

        // Starts the Update animation only now, so the card never moves before its art is ready.
        isAnimating = true;

        TopMenuBar.EndLoading();
        CardFront.gameObject.SetActive(true);
    }

    private WWW www;
}
