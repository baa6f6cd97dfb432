/*
 * Shows the translated Settings header and reports the screen to Firebase Analytics. A back press
 * first returns to the first menu panel of the ED_MainMenuController on the same object. The
 * screen itself is left only when that panel is already open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Facebook.Unity;
using Firebase.Analytics;

public class ED_SettingsScreen : ED_Screen {

    [SerializeField]
    private ED_MenuButton FullScreenMenu;

    private ED_MainMenuController mainMenuController;

    protected override void Awake() {
        base.Awake();
        mainMenuController = GetComponent<ED_MainMenuController>();
    }

    protected override void Start() {
        base.Start();
        Translate();

        FirebaseAnalytics.SetCurrentScreen("Settings", "MainMenu");
    }

    #region "TRANSLATE"
    private void Translate() {
        TopMenuBar.Header.text = Language.Get("Settings", "HOME").ToUpper();
    }
    #endregion

    #region "ONBACKPRESSED"
    public override void OnBackPressed() {

        // MenuPanels[0] acts as the root panel; a back press from any other panel returns to it
        // instead of leaving the screen.
        if (mainMenuController.CurrentOpenMenu != mainMenuController.MenuPanels[0]) mainMenuController.ChangeMenu(mainMenuController.MenuPanels[0]);
        else base.OnBackPressed();
    }

    #endregion
}
