/*
 * A MonoBehaviour that holds a reference to the main menu controller.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ED_MenuEntity : MonoBehaviour
{
    public ED_MainMenuController MainMenuController;
}
