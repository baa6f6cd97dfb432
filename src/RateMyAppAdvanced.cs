/*
 * Registers itself as the rate-my-app delegate on Awake, always allows the dialog, and replaces
 * the dialog's message just before it is shown.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class RateMyAppAdvanced : MonoBehaviour, IRateMyAppDelegate
{
	private void Awake ()
	{
		NPBinding.Utility.RateMyApp.Delegate	= this;
    }

    public bool CanShowRateMyAppDialog()
    {
        return true;
    }

    public void OnBeforeShowingRateMyAppDialog()
    {
        // Change default rate my app text message
        NPSettings.Utility.RateMyApp.Message = "My own localised message";
    }




}
