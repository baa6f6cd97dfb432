/*
 * Shows a card whose Toggle state is mirrored onto a small toggle cloned from HomeScreen's prefab
 * and grouped under its ToggleGroup. HomeScreen must be set before Initialize, and Initialize must
 * run before SetToggle, which writes smallToggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_HomeCardBase : MonoBehaviour
{
    [HideInInspector] public RectTransform Rect;
    [HideInInspector] public ED_HomeScreen HomeScreen;
    [HideInInspector] public Toggle smallToggle;

    private Toggle toggle;
    [HideInInspector] public int RandomNum;

    protected virtual void Awake()
    {
        Rect = GetComponent<RectTransform>();
        toggle = GetComponent<Toggle>();

        toggle.isOn = false;

        // Integer Random.Range excludes the maximum, so this gives 50 to 1999.
        RandomNum = Random.Range(50, 2000);
    }

    public virtual void Initialize()
    {
        smallToggle = Instantiate(HomeScreen.TogglePrefab);

        smallToggle.transform.SetParent(HomeScreen.ToggleGroup.transform, false);

        smallToggle.group = HomeScreen.ToggleGroup;
        toggle.onValueChanged.AddListener(a => { ValueChanged(); });
    }

    private void ValueChanged()
    {
        smallToggle.isOn = toggle.isOn;
    }

    public void SetToggle(bool status)
    {
        toggle.isOn = status;
        smallToggle.isOn = toggle.isOn;
    }
}
