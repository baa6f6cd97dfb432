/*
 * Runs a one-to-one chat with the selected player. It loads pages of messages from the server into
 * a reverse scroller, fetching the next page as the user nears the top. It also sends new messages
 * and blocks or unblocks the player. When a send or block change succeeds, forceReset is set, the
 * page number goes back to 0 and the data is fetched again, so the scroller is rebuilt from fresh
 * results. Paging relies on the inherited _numRows, isSearching and isEnd fields together with
 * _pageNumber.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;
using BestHTTP;
using Newtonsoft.Json;

public class ED_ChatScreen : ED_ScrollerScreen
{

    public ED_ScrollCellView MyChatPrefab;

    [Header("SCROLLER")]
    public ED_ReverseScroller ReverseScroller;
    public InputField Input;
    public Text RemainingCharacters;
    public Image Icon;
    public Text Send;
    public Button SendButton;
    public ED_ChatContextMenu ContextMenu;
    /// <summary>
    /// Start overwrites this with the selected player's Id. Every chat, send and block request is
    /// built from it.
    /// </summary>
    int playerId = 4;
    bool isPlayerBlocked = false;
    /// <summary>
    /// Set after a successful send or block change. The next page response then clears the scroller
    /// and counters before adding its rows.
    /// </summary>
    bool forceReset = false;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.Chat;
        // This must be read before GetData runs, because the request URL is built from playerId.
        playerId = ED_GreedCityManager.SelectedPlayer.Id;
        TopMenuBar.StartLoading();
        GetData();
        UpdateButtonOpacity();
        FirebaseAnalytics.SetCurrentScreen("Chat", "Chat Screen");
    }

    public void ShowContextMenu()
    {
        ContextMenu.ShowMenu();
    }

    public void BlockChat()
    {
        UpdateBlockStatus(true);
    }

    public void UnblockChat()
    {
        UpdateBlockStatus(false);
    }

    void UpdateBlockStatus(bool isBlocked)
    {
        MainMenuBar.StartLoading();
        UnblockChatPlayer request = new UnblockChatPlayer();
        // Blocking and unblocking use the same request type. Lock true blocks the player and false
        // unblocks them.
        request.Lock = isBlocked;
        request.UserId = playerId;
        string jsonString = JsonConvert.SerializeObject(request);

        // On success the chat reloads from page 0 so the block state and menu update. With a null
        // response only the loading indicator stops.
        HTTPRequest rqst = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/ChatLock/"), HTTPMethods.Put, (req, response) =>
        {
            MainMenuBar.EndLoading();
            if (response == null)
            {
                return;
            }
            if (response.IsSuccess)
            {
                forceReset = true;
                _pageNumber = 0;
                UpdateButtonOpacity();
                GetData();
            }
        });

        ED_Helper.HttpInfoAuthorized(rqst, jsonString);
    }

    public void AddComment()
    {
        // Empty input sends nothing.
        if (Input.text.Length == 0)
            return;
        if (isPlayerBlocked)
        {
            ED_Helper.ShowMessageBox("BLOCKED", "CHAT IS BLOCKED WITH THIS PLAYER", "Ok");
            return;
        }
        // Input and the send button stay disabled until OnChatSentRequestFinished turns them back
        // on, so no second post can start while one is pending.
        SendButton.interactable = false;
        Input.interactable = false;
        ChatSubmit submit = new ChatSubmit();
        submit.Message = Input.text;
        submit.UserId = playerId;
        string jsonString = JsonConvert.SerializeObject(submit);
        // Dims the icon and label to alpha 100/255 while sending. UpdateButtonOpacity restores
        // them when the reply arrives.
        Icon.color = new Color(23f / 255f, 86f / 255f, 117f / 255f, 100f / 255f);
        Send.color = new Color(23f / 255f, 86f / 255f, 117f / 255f, 100f / 255f);
        HTTPRequest rqst = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Chat/"), HTTPMethods.Post, OnChatSentRequestFinished);
        ED_Helper.HttpInfoAuthorized(rqst, jsonString);
        MainMenuBar.StartLoading();
    }

    void OnChatSentRequestFinished(HTTPRequest originalRequest, HTTPResponse response)
    {
        MainMenuBar.EndLoading();
        SendButton.interactable = true;
        Input.interactable = true;
        UpdateButtonOpacity();
        if (response == null)
        {
            return;
        }

        if (response.IsSuccess)
        {
            forceReset = true;
            _pageNumber = 0;
            // The text is cleared only on success, so after a failure the message stays in the
            // field.
            Input.text = "";
            UpdateButtonOpacity();
            GetData();
        }
    }





    public override void LateUpdate()
    {
        // Asks for the next page when the top visible row comes within 5 of the loaded count. With
        // 20 rows loaded, reaching index 15 fetches the next page. isSearching blocks repeat
        // requests while one is open, and isEnd stops paging after an empty page.
        if (_numRows > 0 && ReverseScroller.TopVisibleIndex >= _numRows - 5 && !isSearching && !isEnd)
        {
            isSearching = true;
            _pageNumber++;
            GetData();
        }

    }

    public void UpdateRemainingCharacters()
    {
        UpdateButtonOpacity();
        // Shows the current length against 250, for example "12/250". No limit is enforced here.
        RemainingCharacters.text = string.Format("{0}/250", Input.text.Length);
    }

    /// <summary>
    /// Both colours keep the same RGB. Alpha is 1 when there is text and 100/255 (about 0.39) when
    /// the field is empty.
    /// </summary>
    private void UpdateButtonOpacity()
    {
        if (Input.text.Length > 0)
        {
            Icon.color = new Color(23f / 255f, 86f / 255f, 117f / 255f, 1);
            Send.color = new Color(23f / 255f, 86f / 255f, 117f / 255f, 1);
        }
        else
        {
            Icon.color = new Color(23f / 255f, 86f / 255f, 117f / 255f, 100f / 255f);
            Send.color = new Color(23f / 255f, 86f / 255f, 117f / 255f, 100f / 255f);

        }
    }

    protected override void GetData()
    {
        base.GetData();
        HTTPRequest rqst = new HTTPRequest(new Uri(ED_Globals.GreedURL + "API/Chat/" + "?userId=" + playerId + "&pageNumber=" + _pageNumber), HTTPMethods.Get, OnChatRequestFinished);
        ED_Helper.HttpInfoAuthorized(rqst);
    }

    void OnChatRequestFinished(HTTPRequest originalRequest, HTTPResponse response)
    {
        // ReceivedData runs before the null check, so the base class's bookkeeping happens even
        // when no response came back.
        ReceivedData();
        if (response == null)
        {
            return;
        }

        if (response.IsSuccess)
        {
            try
            {
                // The reset happens here, when the reply arrives, so the old rows stay visible
                // until the new first page replaces them.
                if (forceReset)
                {
                    forceReset = false;
                    _numRows = 0;
                    _pageNumber = 0;
                    isEnd = false;
                    ReverseScroller.Reset();
                }

                ChatResults results = JsonConvert.DeserializeObject<ChatResults>(response.DataAsText);

                // An empty page marks the end, which stops LateUpdate from paging further.
                if (results.ChatItems.Count == 0)
                    isEnd = true;

                isPlayerBlocked = results.isPlayerBlocked;
                // The context menu buttons follow the block state the server reports.
                ContextMenu.ShowEnabledButtons(isPlayerBlocked);

                _numRows += results.ChatItems.Count;
                TopMenuBar.Header.text = results.Alias;
                // When LastSeen is null, the current time is used.
                TopMenuBar.Description.text = string.Format("last seen {0}", ED_RelativeTimeConverter.GetLocalRelativeTime(results.LastSeen ?? DateTime.Now));
                TopMenuBar.Description.enabled = true;

                for (int i = 0; i < results.ChatItems.Count; i++)
                {
                    ED_ChatRowItem row = new ED_ChatRowItem();

                    DateTime theDate = results.ChatItems[i].DateTime.ToLocalTime();
                    // A future time is clamped to now, but only for the 24-hour test. A message
                    // from 3 hours ago shows its short time, and one from 2 days ago shows its
                    // short date.
                    if (theDate > DateTime.Now)
                        theDate = DateTime.Now;

                    if (theDate >= DateTime.Now.Subtract(new TimeSpan(24, 0, 0)))
                    {
                        row.DateTime = results.ChatItems[i].DateTime.ToLocalTime().ToString(System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortTimePattern);
                    }
                    else
                    {
                        row.DateTime = results.ChatItems[i].DateTime.ToLocalTime().ToString(System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortDatePattern);
                    }
                    row.isMine = results.ChatItems[i].isMyChat;
                    row.Sent = results.ChatItems[i].hasSent;
                    row.Read = results.ChatItems[i].hasViewed;

                    // Rows from this user use MyChatPrefab, and all others use the inherited
                    // RowPrefab.
                    if (results.ChatItems[i].isMyChat)
                    {
                        row.Prefab = MyChatPrefab;
                        row.InstancePrefab = MyChatPrefab;
                    }
                    else
                    {
                        row.InstancePrefab = RowPrefab;
                        row.Prefab = RowPrefab;
                    }


                    row.Message = results.ChatItems[i].Message;


                    ReverseScroller.AddRow(row);

                }

            }
            catch (Exception ex)
            {
                // Any failure while parsing or building rows is only logged. Rows added before the
                // failure stay, and _numRows already includes the whole page.
                Debug.Log("ERROR: " + ex.Message);
            }


        }
    }

    public void GoToPlayer()
    {
        // Opens the profile of whoever ED_GreedCityManager.SelectedPlayer points to, which Start
        // took as this chat's player.
        GoToScreen(ScreenName.PlayerProfile, true);
    }
}
