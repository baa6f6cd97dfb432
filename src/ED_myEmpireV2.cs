/*
 * Sets up the empire screen. It records the screen in ScreenData with the shared parameters, makes
 * sure an "EmpireId" sort key exists, and labels the sort drop-down from that key. GoToScreen
 * saves the scroller's data before navigating whenever the screen stack is kept.
 */
using System;
using UnityEngine;

public class ED_myEmpireV2 : ED_ScreenV2
{
    public ED_EmpireScroller scroller;
    public ED_DropDownList SortEmpireBy;

    protected override void Start()
    {
        base.Start();
        ScreenData = new ScreenStack();
        ScreenData.Screen = ScreenName.Empire;
        // ScreenData.Params is the same object as ED_GreedCityManager.Params, so the default key
        // added below is visible through both.
        ScreenData.Params = ED_GreedCityManager.Params;

        if (!ED_GreedCityManager.Params.ContainsKey("EmpireId"))
            ED_GreedCityManager.Params.Add("EmpireId", "0");

        scroller.Screen = this;

        switch ((EmpireSortByMenuItem)Convert.ToInt16(ED_GreedCityManager.Params["EmpireId"]))
        {
            case EmpireSortByMenuItem.RemainingStock:
                SortEmpireBy.UpdateName("Remaining Stock");
                break;
            case EmpireSortByMenuItem.BusinessValue:
                SortEmpireBy.UpdateName("Business Value");
                break;
            case EmpireSortByMenuItem.TotalCheckIns:
                SortEmpireBy.UpdateName("Total Check-ins");
                break;
            case EmpireSortByMenuItem.UniqueCustomers:
                SortEmpireBy.UpdateName("Unique Customers");
                break;
            case EmpireSortByMenuItem.CurrentLevel:
                SortEmpireBy.UpdateName("Current Level");
                break;
            case EmpireSortByMenuItem.LastCustomerCheckIn:
                SortEmpireBy.UpdateName("Last Customer Check-in");
                break;
            case EmpireSortByMenuItem.Last7DaysIncome:
                SortEmpireBy.UpdateName("Income in the last 14 days");
                break;
            case EmpireSortByMenuItem.ProfitLoss:
                SortEmpireBy.UpdateName("Profit / Loss");
                break;
        }
    }

    public override void GoToScreen(ScreenName screen, bool keepStack = true)
    {
        // Only a navigation that keeps the stack saves the scroller; passing false skips saving.
        if (keepStack)
            scroller.SaveData();

        base.GoToScreen(screen, keepStack);
    }

    public void GoToSortEmpireByScreen()
    {
        GoToScreen(ScreenName.EmpireSortBy);
    }

    public void GoToAddBusinessScreen()
    {
        GoToScreen(ScreenName.AddBusiness);
    }
}
