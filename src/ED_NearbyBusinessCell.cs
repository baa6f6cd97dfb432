/*
 * Cell view for one nearby business in a list. SetData fills the labels from a BusinessNearbyItem
 * and decides whether the check-in button is usable. Button clicks store the business in
 * ED_GreedCityManager.SelectedBusiness and then use SendMessageUpwards to pass the id to a
 * parent's "ViewBusiness" or "CheckIn" handler. The selection is written first, so the parent can
 * read it inside that handler.
 */
using BestHTTP;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class ED_NearbyBusinessCell : ED_CellView
{
    [HideInInspector]
    public int BusinessId;
    public Text BusinessName;
    public Text Owner;
    public Text Status;
    public Text Distance;
    public Text Points;
    public Button BusinessButton;
    public Button PointsButton;
    public BusinessNearbyItem RowData;
    public Image VIPCrown;

    [SerializeField]
    private Image Shadow;

    void Awake()
    {
        BusinessButton.onClick.AddListener(() => {
            ED_GreedCityManager.SelectedBusiness.Id = BusinessId;
            ED_GreedCityManager.SelectedBusiness.Name = BusinessName.text;
            SendMessageUpwards("ViewBusiness", BusinessId);
        });
    }

    public void CheckinPressed()
    {
        ED_GreedCityManager.SelectedBusiness.Id = BusinessId;
        ED_GreedCityManager.SelectedBusiness.Name = BusinessName.text;
        SendMessageUpwards("CheckIn", BusinessId);
    }

    public override void SetData(CellDataItem data)
    {
        base.SetData(data);

        RowData = data as BusinessNearbyItem;
        BusinessName.text = RowData.Name;
        Owner.text = RowData.OwnerMessage;
        Points.text = string.Format("+{0}", RowData.CheckinReward);
        // Status, button state and shadow are reset on every call, so nothing left over from
        // earlier data carries into this row.
        Status.text = "";
        BusinessId = RowData.Id;
        PointsButton.interactable = true;
        Shadow.gameObject.SetActive(true);

        VIPCrown.enabled = RowData.isVIP;

        // "out of stock" is written first and can be replaced below by the checked-in or
        // out-of-range message, which take precedence.
        if (RowData.Stock == 0)
        {
            Status.text = "out of stock";
        }


        // A past check-in always disables the button and hides the shadow; the shadow is visible
        // only while the button can be pressed.
        if (RowData.LastCheckin.HasValue)
        {
            Status.enabled = true;
            Status.text = string.Format(Language.Get("YouCheckedInHere", "CHECKIN"), ED_RelativeTimeConverter.GetLocalRelativeTime(RowData.LastCheckin.Value));
            PointsButton.interactable = false;
            Shadow.gameObject.SetActive(false);

        }
        else
        {
            Status.enabled = true;

            // With no check-ins left, the button is disabled but no status message is set, so any
            // stock message stays.
            if (RowData.numCheckinsRemaining <= 0)
            {
                PointsButton.interactable = false;
                Shadow.gameObject.SetActive(false);
            }


            if (!RowData.isInRange)
            {
                Status.text = Language.Get("OutOfRange", "CHECKIN");
                PointsButton.interactable = false;
                Shadow.gameObject.SetActive(false);
            }
        }

        if (ED_GreedCityManager.isMetricEnabled)
        {
            Distance.text = string.Format(Language.Get("meters", "CHECKIN"), RowData.distance);
        }
        else
        {
            // Meters are converted to whole feet by truncating; for example, 100 m × 3.28084 =
            // 328.084, shown as 328.
            Distance.text = string.Format(Language.Get("feet", "CHECKIN"), (int)(RowData.distance * 3.28084f));
        }

        // The status object is hidden whenever no message was set, for example for an in-stock,
        // in-range business with no past check-in.
        Status.gameObject.SetActive(Status.text.Length > 0);
    }
}
