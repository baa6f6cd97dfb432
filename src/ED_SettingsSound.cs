/*
 * Restores and toggles the sound effects setting, writing it to PlayerPrefs, the global flag and
 * the AudioListener volume together.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_SettingsSound : MonoBehaviour
{
    [SerializeField]
    Text sfxON;
    [SerializeField]
    Text sfxOFF;

    void Awake()
    {
        // Defaults to enabled when no preference is stored; the chosen method then writes the
        // value back.
        ED_GreedCityManager.isSFXEnabled = PlayerPrefs.GetInt("isSFXEnabled", 1) == 1;

        if (ED_GreedCityManager.isSFXEnabled)
        {
            EnableSFX();
        }
        else
        {
            DisableSFX();
        }
    }
    public void DisableSFX()
    {
        // The inactive label is dimmed to 35% opacity.
        sfxON.color = new Color(1f, 1f, 1f, 0.35f);
        sfxOFF.color = new Color(1f, 1f, 1f, 1f);


        PlayerPrefs.SetInt("isSFXEnabled", 0);
        ED_GreedCityManager.isSFXEnabled = false;
        AudioListener.volume = 0;
    }

    public void EnableSFX()
    {
        sfxON.color = new Color(1f, 1f, 1f, 1f);
        sfxOFF.color = new Color(1f, 1f, 1f, 0.35f);
        PlayerPrefs.SetInt("isSFXEnabled", 1);
        ED_GreedCityManager.isSFXEnabled = true;
        AudioListener.volume = 1;
    }
}
