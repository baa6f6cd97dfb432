/*
 * Links its scroller to itself on Awake; on Start it stores the screen and current player as stack
 * data, flags the home screen for refresh and logs the view to Firebase Analytics.
 */
using UnityEngine;
using System.Collections.Generic;
using Firebase.Analytics;

public class ED_NotificationsScreen : ED_ScreenV2 {

	public ED_NotificationsScroller Scroller;

	protected override void Awake() {
		base.Awake();
		Scroller.Screen = this;
	}

	protected override void Start() {
		base.Start();

		ScreenData = new ScreenStack();
		ScreenData.Screen = ScreenName.Notifications;
		ScreenData.SelectedPlayer.Id = ED_GreedCityManager.Player.Id;
		ScreenData.SelectedPlayer.Alias = ED_GreedCityManager.Player.Alias;

		ED_GreedCityManager.RefreshHomeScreen = true;

		FirebaseAnalytics.SetCurrentScreen("Notifications", "Notification List");
	}

	public override void GoToScreen(ScreenName screen, bool keepStack = true) {
		// Scroller state is saved only when the stack is kept.
		if (keepStack) Scroller.SaveData();
		base.GoToScreen(screen, keepStack);
	}

}
