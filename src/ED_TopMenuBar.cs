using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bar at the top of a screen: its header and description texts and the loading state.
/// </summary>
public class ED_TopMenuBar : MonoBehaviour
{
    public Text Header;
    public Text Description;
    public RectTransform RectTransform;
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
