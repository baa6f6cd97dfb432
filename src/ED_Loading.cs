using UnityEngine;

/// <summary>
/// Loading indicator of a screen.
/// </summary>
public class ED_Loading : MonoBehaviour
{
    [HideInInspector]
    public bool isLoading;

    public void StartLoading()
    {
        isLoading = true;
    }

    public void EndLoading()
    {
        isLoading = false;
    }
}
