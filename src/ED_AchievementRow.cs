/*
 * Shows achievements three to a scroll row. ED_AchievementRowItem carries the data, SetData copies
 * it into three ED_AchievementBadge slots, and each frame Update drives every badge's pop-in
 * animation. Initialize, called by ResetAnim, zeroes scale and alpha, picks a random start delay
 * and sets isVisible false, and SetData then restores isVisible from the data. Badges with no
 * DateAchieved get the Grey material and stay at 0.3 opacity. Clicking a badge stores its Id as
 * the AchievementId parameter on the screen supplied through SetData and opens the Achievement
 * screen, so SetData must run before any click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row data for three achievements, plus the screen and profile panel that the row view picks up in
/// SetData.
/// </summary>
public class ED_AchievementRowItem : ED_ScrollCellDataItem
{
    public ED_Screen Screen { get; set; }
    public ED_PlayerProfileAwardPanel ProfilePanel { get; set; }
    public ED_AchievementItem Achievement1 = new ED_AchievementItem();
    public ED_AchievementItem Achievement2 = new ED_AchievementItem();
    public ED_AchievementItem Achievement3 = new ED_AchievementItem();
}

[System.Serializable]
public class ED_AchievementBadge
{
    /// <summary>
    /// Filled from the row data in SetData and read by the click handler, not set in the inspector.
    /// </summary>
    [HideInInspector]
    public int Id;
    public Text Name;
    public Image Image;
    public CanvasGroup Canvas;
    public FadeTimer Timer = new FadeTimer();
    public DateTime? DateAchieved;
    public Button Button;
    public bool isVisible = true;
    /// <summary>
    /// Random delay of 0 to 0.15 seconds that staggers when each badge starts animating.
    /// </summary>
    private float startDelay;
    private float elapsedTime;
    /// <summary>
    /// Puts the badge back to its start state: transparent, scaled to zero on X and Y, and hidden
    /// until SetData sets isVisible again.
    /// </summary>
    public void Initialize()
    {
        Canvas.alpha = 0;
        startDelay = UnityEngine.Random.Range(0f, 0.15f);
        Timer = new FadeTimer();
        isVisible = false;
        Canvas.transform.localScale = new Vector3(0, 0, 1);

        // An unearned badge gets a fixed 0.3 alpha, but it stays invisible while its scale is
        // zero.
        if(DateAchieved == null)
        {
            Canvas.alpha = 0.3f;
            Name.color = new Color(1, 1, 1, 0.3f);
        }
        else
        {
            Name.color = new Color(1, 1, 1, 1);
        }
    }
    public void Update(AnimationCurve AnimCurve)
    {
        // Hidden badges are forced fully transparent every frame, and their timer does not
        // advance.
        if (!isVisible)
        {
            Canvas.alpha = 0;
            Name.color = new Color(1, 1, 1, 0);
            return;
        }

        elapsedTime += Time.deltaTime;

        if (elapsedTime < startDelay) return;

        // Advances the fade timer over a 0.25 second transition, and its TransitionPosition then
        // drives both the scale curve and the alpha.
        Timer.UpdateTransition(Time.deltaTime, TimeSpan.FromSeconds(0.25), true);
        float scale = AnimCurve.Evaluate(Timer.TransitionPosition);

        Canvas.transform.localScale = new Vector3(scale, scale, 1);
        // Lerp clamps its factor, so alpha reaches 1 once TransitionPosition is about 0.67. For
        // example, a position of 0.4 gives an alpha of 0.6.
        Canvas.alpha = Mathf.Lerp(0, 1, Timer.TransitionPosition * 1.5f);
        // Unearned badges overwrite the faded alpha with a fixed 0.3 every frame, so they grow in
        // size but never fade in.
        if (DateAchieved == null)
        {
            Canvas.alpha = 0.3f;
            Name.color = new Color(1, 1, 1, 0.3f);
        }
        else
        {
            Name.color = new Color(1, 1, 1, 1);
        }
    }
}

public class ED_AchievementRow : ED_ScrollCellView
{
    public ED_PlayerProfileAwardPanel ProfilePanel { get; set; }
    private ED_AchievementRowItem RowData;
    public AnimationCurve AnimCurve;

    /// <summary>
    /// Applied to the image of any badge that has no DateAchieved. Earned badges have their
    /// material set to null.
    /// </summary>
    public Material Grey;
    public ED_AchievementBadge Badge1;
    public ED_AchievementBadge Badge2;
    public ED_AchievementBadge Badge3;

    /// <summary>
    /// Comes from the row data in SetData and is used by the badge click handlers.
    /// </summary>
    private ED_Screen Screen;

    public void ResetAnim()
    {
        Badge1.Initialize();
        Badge2.Initialize();
        Badge3.Initialize();
    }
    public override void Awake()
    {
        ResetAnim();
        // Each handler reads the badge Id at click time, so a reused cell opens the achievement it
        // currently shows.
        Badge1.Button.onClick.AddListener(() => {
            Screen.ScreenData.Params.Add("AchievementId", Badge1.Id.ToString());
            Screen.GoToScreen(ScreenName.Achievement ,true); });

        Badge2.Button.onClick.AddListener(() => {
            Screen.ScreenData.Params.Add("AchievementId", Badge2.Id.ToString());
            Screen.GoToScreen(ScreenName.Achievement, true); });

        Badge3.Button.onClick.AddListener(() => {
            Screen.ScreenData.Params.Add("AchievementId", Badge3.Id.ToString());
            Screen.GoToScreen(ScreenName.Achievement, true); });
        base.Awake();
    }
    public override void SetData(ED_ScrollCellDataItem data)
    {
        base.SetData(data);

        // Because of the as cast, data of any other type gives null here, and the next line then
        // throws.
        RowData = data as ED_AchievementRowItem;
        Screen = RowData.Screen;
        ProfilePanel = RowData.ProfilePanel;

        Badge1.Id = RowData.Achievement1.Id;
        Badge1.Name.text = RowData.Achievement1.Achievement;
        // GetImage reads ProfilePanel, so this must come after ProfilePanel is assigned above.
        Badge1.Image.sprite = GetImage(Badge1.Id);
        Badge1.DateAchieved = RowData.Achievement1.DateAchieved;
        Badge1.isVisible = RowData.Achievement1.isVisible;
        if (!Badge1.DateAchieved.HasValue)
            Badge1.Image.material = Grey;
        else
            Badge1.Image.material = null;

        Badge2.Id = RowData.Achievement2.Id;
        Badge2.isVisible = RowData.Achievement2.isVisible;
        Badge2.Name.text = RowData.Achievement2.Achievement;
        Badge2.Image.sprite = GetImage(Badge2.Id);
        Badge2.DateAchieved = RowData.Achievement2.DateAchieved;
        if (!Badge2.DateAchieved.HasValue)
            Badge2.Image.material = Grey;
        else
            Badge2.Image.material = null;

        Badge3.Id = RowData.Achievement3.Id;
        Badge3.isVisible = RowData.Achievement3.isVisible;
        Badge3.Name.text = RowData.Achievement3.Achievement;
        Badge3.Image.sprite = GetImage(Badge3.Id);
        Badge3.DateAchieved = RowData.Achievement3.DateAchieved;
        if (!Badge3.DateAchieved.HasValue)
            Badge3.Image.material = Grey;
        else
            Badge3.Image.material = null;
    }

    public override void Update()
    {
        base.Update();
        Badge1.Update(AnimCurve);
        Badge2.Update(AnimCurve);
        Badge3.Update(AnimCurve);
    }

    /// <summary>
    /// Maps an achievement Id to a sprite on the profile panel. For example, Id 7 gives Friends5,
    /// while Id 12 and any unlisted Id fall back to the Visit3Countries sprite, the same one used
    /// for Id 4.
    /// </summary>
    private Sprite GetImage(int id)
    {
        switch (id)
        {
            case 1:
                return ProfilePanel.Achievements.FirstCustomer;
            case 2:
                return ProfilePanel.Achievements.Own3Businesses;
            case 3:
                return ProfilePanel.Achievements.Earn100CreditsInAWeek;
            case 4:
                return ProfilePanel.Achievements.Visit3Countries;
            case 5:
                return ProfilePanel.Achievements.Checkins10;
            case 6:
                return ProfilePanel.Achievements.Checkins50In24Hours;
            case 7:
                return ProfilePanel.Achievements.Friends5;
            case 8:
                return ProfilePanel.Achievements.FirstTournament;
            case 9:
                return ProfilePanel.Achievements.ProfilePicture;
            case 10:
                return ProfilePanel.Achievements.UpgradeLevel12;
            case 11:
                return ProfilePanel.Achievements.VIP3Businesses;
            case 13:
                return ProfilePanel.Achievements.Checkins100;
            case 14:
                return ProfilePanel.Achievements.Checkins1000;
            case 15:
                return ProfilePanel.Achievements.Earn1000CreditsInAWeek;
            case 16:
                return ProfilePanel.Achievements.Earn10000CreditsInAWeek;
            default:
                return ProfilePanel.Achievements.Visit3Countries;
        }
    }
}
