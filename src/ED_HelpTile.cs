/*
 * Cycles a home card through a list of tips with localized labels and links to the rules screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ED_HelpTile : ED_HomeCardBase
{
    public Text Header;
    public Text Description;
    public Text NextTip;
    public Text NumberTips;
    public Text ButtonName;
    public List<TipsTile> Tips = new List<TipsTile>();
    public int SelectedTipId = 0;

    public void ShowGameRules()
    {
        HomeScreen.GoToRulesScreen();
    }

    public void ViewNextTip()
    {
        // Increments, then wraps: with 3 tips, id 2 becomes 3, wraps to 0, and the label reads
        // "Tip 1/3"; an empty Tips list indexes out of range.
        SelectedTipId += 1;

        if (SelectedTipId >= Tips.Count)
        { 
            SelectedTipId = 0;
        }

        var tip = Tips[SelectedTipId];

        Header.text = Language.Get("TipsAndTricks");
        Description.text = tip.Tip;
        NextTip.text = Language.Get("NextTip");
        NumberTips.text = Language.Get("Tip") +
                          string.Format(" {0}/{1}", SelectedTipId + 1, Tips.Count);
        ButtonName.text = Language.Get("ViewGameRules");

        RandomNum = 3;
    }
}
