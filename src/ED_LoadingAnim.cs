using UnityEngine;

/// <summary>
/// Loading animation of the main menu bar, shown while isLoadingShowing is set.
/// </summary>
public class ED_LoadingAnim : MonoBehaviour
{
    public bool isLoadingShowing
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }
}
