/*
 * Turns a Button click into navigation. The handler registered in Awake reads OpenType when
 * clicked and then changes the scene, opens a menu panel, or switches tabs through the panel's
 * controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_MenuButton : ED_MenuEntity
{
    public OpenType OpenType;

    [HideInInspector]
    public string SceneName;

    [HideInInspector]
    public ED_MenuPanel MenuPanelToOpen;

    [HideInInspector]
    public ED_TabPanel TabPanel;

    private Button button;

    private void Awake()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(() =>
        {
            // Any OpenType value other than these three does nothing.
            switch (OpenType)
            {
                case OpenType.Scene:
                    MainMenuController.ChangeScene(SceneName);
                    break;
                case OpenType.MenuPanel:
                    MainMenuController.ChangeMenu(MenuPanelToOpen);
                    break;
                case OpenType.TabPanel:
                    TabPanel.TabPanelController.ChangeTab(TabPanel);
                    break;
            }
        });
    }
}
