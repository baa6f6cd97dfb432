/*
 * A clickable map marker for one business. Awake caches its parts and wires the click to store
 * BusinessId as the selected business and open the business screen with ScreenData. SetMarker
 * shows the level and colours the marker.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class ED_MapMarker : MonoBehaviour
{
    private Text level;
    private Image image;
    [HideInInspector]
    public int BusinessId;
    public Color PurchaseFreeze;
    public Color AvailableColor;
    public Color SelectedColor;
    [HideInInspector]
    public RectTransform Rect;
    private Button button;
    [HideInInspector]
    public ScreenStack ScreenData;
    
    private void Awake()
    {
        // Expects a child named "Level" holding a Text, plus an Image, RectTransform and Button on
        // this object.
        level = transform.Find("Level").GetComponent<Text>();
        image = GetComponent<Image>();
        Rect = GetComponent<RectTransform>();
        button = GetComponent<Button>();
        button.onClick.AddListener(() =>
        {
            ED_GreedCityManager.SelectedBusiness.Id = BusinessId;
            ED_GreedCityManager.GoToScreen(ScreenName.BusinessMain, ScreenData, true);
        });
    }

    public void SetMarker(int level, bool isAvailable, bool isSelected = false)
    {        
        this.level.text = level.ToString();
        if (!isAvailable) image.color = PurchaseFreeze;
        else image.color = AvailableColor;

        // Selection overrides availability, so a selected marker is always drawn in SelectedColor.
        if (isSelected) image.color = SelectedColor;
    }
}
