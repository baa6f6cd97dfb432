using UnityEngine;

/// <summary>
/// The fade of the menu panels; Setup prepares a panel that is about to show.
/// </summary>
public class ED_MenuAnimTransitions : MonoBehaviour
{
    public float FadeTime = 0.3f;

    public void Setup(ED_MenuAnimPanel panel)
    {
        panel.isFadeOutComplete = false;
    }
}
