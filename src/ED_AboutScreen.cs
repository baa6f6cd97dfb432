/*
 * Shows the About screen and lets the player open a prefilled support email, or shows a message
 * box when the device has no mail service.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class ED_AboutScreen : ED_Screen {

	protected override void Start ()
	{
		// ScreenData is set before base.Start runs, so it is in place for the shared screen
		// startup.
		ScreenData		=	new ScreenStack();
		ScreenData.Screen		=	ScreenName.About;
		Firebase.Analytics.FirebaseAnalytics.SetCurrentScreen("About","About Screen");
        base.Start();
	}
  
	public void OpenSupportEmail()
	{
		if(NPBinding.Sharing.IsMailServiceAvailable())
		{
			VoxelBusters.NativePlugins.MailShareComposer composer	= new VoxelBusters.NativePlugins.MailShareComposer();
			composer.Subject									= "Greed City Android Support";
			// The body includes the current player's alias and ends with a newline, where the
			// player's text follows.
			composer.Body										= "Hi, my Alias is " + ED_GreedCityManager.Player.Alias + " and I need help with the following: " + System.Environment.NewLine;
			composer.IsHTMLBody									= false;
			composer.ToRecipients								= new string[]{"support@game-support.example"};

			NPBinding.Sharing.ShowView(composer, FinishedSharing);
		}
		else
		{
			ED_Helper.ShowMessageBox("Email", "unable to find a mail service", "Ok");
		}
        
    }

    void FinishedSharing (eShareResult _result)
	{

	}
}
