/*
 * Switches a check-in button between a wide layout with an unlock button and a narrow one without
 * it, by resizing its own RectTransform and moving the main button's right edge. Awake must run
 * before either method.
 */
using UnityEngine;

public class ED_InstantCheckinButton : MonoBehaviour
{

    public RectTransform MainButton;
    public RectTransform UnlockButton;
    private RectTransform FullButton;

    void Awake()
    {
        FullButton = GetComponent<RectTransform>();
    }

    public void DisableUnlock()
    {
        FullButton.sizeDelta = new Vector2(360, 146);
        MainButton.offsetMax = new Vector2(0, MainButton.offsetMax.y);
        UnlockButton.gameObject.SetActive(false);
    }

    internal void EnableUnlock()
    {
        FullButton.sizeDelta = new Vector2(528, 146);
        MainButton.offsetMax = new Vector2(-171.95f, MainButton.offsetMax.y);
        UnlockButton.gameObject.SetActive(true);
    }
}
