using UnityEngine;

/// <summary>
/// Loading animation of the main menu bar, shown while isLoadingShowing is set.
/// </summary>
public class ED_LoadingAnim : MonoBehaviour
{
    [HideInInspector]
    public bool isLoadingShowing;
}
