/*
 * Home card offering two sign-up routes: SignupWithFacebook opens the LoginFacebook screen, and
 * SignupWithEmail opens the SaveGame screen, both through HomeScreen.
 */
using BestHTTP;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using frame8.Logic.Misc.Visual.UI;
using frame8.ScrollRectItemsAdapter.Util;
using Facebook.Unity;

public class ED_SaveGameTile : ED_HomeCardBase
{
    

    public void SignupWithFacebook()
    {
        HomeScreen.GoToScreen(ScreenName.LoginFacebook, true);
    }

    public void SignupWithEmail()
    {
        HomeScreen.GoToScreen(ScreenName.SaveGame, true);
    }

    
}
