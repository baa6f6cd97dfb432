/*
 * Shows the recent customers of the business chosen in ED_GreedCityManager. Awake runs before
 * Start and gives the scroller a back-reference to this screen. Start then builds a fresh
 * ScreenStack entry from the manager's params and selected business, sets the header text and the
 * analytics screen, and only then asks the scroller to load. Leaving through GoToScreen with the
 * stack kept saves the scroller's data before the base class navigates.
 */
using Firebase.Analytics;
using UnityEngine;
//----------------------------------------------------------------------------
public class ED_CustomersScreen : ED_ScreenV2
{
    public ED_CustomersScroller Scroller;
    public UnityEngine.UI.Text Header;
    public UnityEngine.UI.Text Description;

    /*================================================================================================*/
    protected override void Awake()
    {
        base.Awake();
        // The scroller needs this screen set before Start calls Scroller.Load.
        Scroller.Screen = this;
    }

    /*================================================================================================*/
    protected override void Start()
    {
        base.Start();

        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.BusinessCustomers;
        ScreenData.Params = ED_GreedCityManager.Params;

        // The id and name are copied field by field into the new entry, so later changes to the
        // manager's selection do not alter this screen's record.
        ScreenData.SelectedBusiness.Id = ED_GreedCityManager.SelectedBusiness.Id;
        ScreenData.SelectedBusiness.Name = ED_GreedCityManager.SelectedBusiness.Name;

        UpdateScreen(ScreenData.SelectedBusiness.Name, "recent customers");
        FirebaseAnalytics.SetCurrentScreen("Business", "Business Customers");

        Scroller.Load();
    }

    private void UpdateScreen(string header, string description)
    {
        Header.text = header;
        Description.text = description;
    }

    /*================================================================================================*/
    public override void GoToScreen(ScreenName screen, bool keepStack = true)
    {
        // Scroller data is saved only when this screen stays on the stack and can be returned to.
        if (keepStack)
            Scroller.SaveData();

        base.GoToScreen(screen, keepStack);
    }   
}
