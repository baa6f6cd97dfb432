using UnityEngine;

/// <summary>
/// Loading indicator of a screen: its object shows while loading.
/// </summary>
public class ED_Loading : MonoBehaviour
{
    [HideInInspector]
    public bool isLoading;

    public void StartLoading()
    {
        isLoading = true;
        gameObject.SetActive(true);
    }

    public void EndLoading()
    {
        isLoading = false;
        gameObject.SetActive(false);
    }
}
