/*
 * Loads, shows and saves the fullscreen preference. Awake reads the saved flag from PlayerPrefs,
 * defaulting to off, and applies it through the matching method. Each method dims the other label,
 * saves the choice, updates the manager's flag and sets Screen.fullScreen.
 */
using VacuumShaders.ResizePro;
using UnityEngine;
using UnityEngine.UI;

public class ED_SettingsFullscreen : MonoBehaviour
{
    [SerializeField]
    private Text ON;
    [SerializeField]
    private Text OFF;

    private void Awake()
    {
        ED_GreedCityManager.isFullscreenEnabled = PlayerPrefs.GetInt("isFullscreenEnabled", 0) == 1;
        if (ED_GreedCityManager.isFullscreenEnabled)
            EnableFullscreen();
        else
            DisableFullscreen();
    }

    public void DisableFullscreen()
    {
        // The active choice is drawn opaque and the other at 35% alpha.
        ON.color = new Color(1, 1, 1, 0.35f);
        OFF.color = new Color(1, 1, 1, 1);
        PlayerPrefs.SetInt("isFullscreenEnabled", 0);
        ED_GreedCityManager.isFullscreenEnabled = false;

        Screen.fullScreen = ED_GreedCityManager.isFullscreenEnabled;
    }

    public void EnableFullscreen()
    {
        ON.color = new Color(1, 1, 1, 1);
        OFF.color = new Color(1, 1, 1, 0.35f);
        PlayerPrefs.SetInt("isFullscreenEnabled", 1);
        ED_GreedCityManager.isFullscreenEnabled = true;

        Screen.fullScreen = ED_GreedCityManager.isFullscreenEnabled;
    }
}
