/*
 * Switches between menu panels one at a time. Awake activates every panel so that child
 * ED_MenuEntity components can be given this controller, then keeps only the first panel active as
 * CurrentOpenMenu. ChangeMenu asks the current panel to hide and queues the target; Update waits
 * for its fade-out to finish, then swaps the active objects and shows the queued panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ED_MainMenuController : MonoBehaviour
{
    public List<ED_MenuPanel> MenuPanels;

    [HideInInspector] public ED_MenuPanel CurrentOpenMenu;
    private ED_MenuPanel nextMenu;

    private ED_MenuAnimTransitions menuTransitions;

    private void Awake()
    {
        menuTransitions = GetComponent<ED_MenuAnimTransitions>();

        // Panels are activated first so that GetComponentsInChildren, which skips inactive objects
        // by default, finds entities in all of them.
        for (var i = 0; i < MenuPanels.Count; i++) MenuPanels[i].gameObject.SetActive(true);

        var menus = transform.GetComponentsInChildren<ED_MenuEntity>();
        for (var i = 0; i < menus.Length; i++) menus[i].MainMenuController = this;

        for (var i = 0; i < MenuPanels.Count; i++)
        {
            if (i == 0)
            {
                CurrentOpenMenu = MenuPanels[i];

                if (menuTransitions != null)
                {
                    // Transitions, if present, are set up for each panel as it opens and stored as
                    // its CanvasAnim.
                    menuTransitions.Setup(CurrentOpenMenu);
                    CurrentOpenMenu.CanvasAnim = menuTransitions;
                }
            }
            else
            {
                MenuPanels[i].gameObject.SetActive(false);
            }
        }
    }

    private void Update()
    {
        if (nextMenu != null)
            if (CurrentOpenMenu.isFadeOutComplete)
            {
                CurrentOpenMenu.gameObject.SetActive(false);
                nextMenu.gameObject.SetActive(true);

                if (menuTransitions != null)
                {
                    menuTransitions.Setup(nextMenu);
                    nextMenu.CanvasAnim = menuTransitions;
                }

                nextMenu.ShowMenu();

                CurrentOpenMenu = nextMenu;
                nextMenu = null;
            }
    }

    public void ChangeScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public void ChangeMenu(ED_MenuPanel nextPanel)
    {
        if (nextPanel == null)
        {
            Debug.LogException(new Exception(
                "You are missing a 'Menu Panel To Open' on the button you just clicked"));
            return;
        }

        CurrentOpenMenu.HideMenu();

        // A later call made before the fade-out ends replaces the queued panel.
        nextMenu = nextPanel;
    }
}
