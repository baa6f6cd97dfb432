/*
 * Each time it is enabled, sizes a RectTransform to fill the root canvas above the main menu bar.
 * StartAtHeader also subtracts the TopPanel height and moves the element down by that height.
 * StartAtSetHeight instead adds the current anchored y to the height.
 */
using UnityEngine;

public class ED_ScrollerResize : MonoBehaviour
{
    RectTransform Rect;
    public RectTransform RootCanvas;

    RectTransform bottomRect;
    RectTransform headerRect;
    Transform Transform;

    public bool StartAtHeader = false;
    public bool StartAtSetHeight = false;
    public float StartPos;

    void Awake()
    {
        Rect = GetComponent<RectTransform>();
        // Awake needs an ED_MainMenuBar and an ED_TopMenuBar with a TopPanel child present in the
        // scene.
        bottomRect = FindObjectOfType<ED_MainMenuBar>().GetComponent<RectTransform>();
        headerRect = FindObjectOfType<ED_TopMenuBar>().transform.Find("TopPanel").GetComponent<RectTransform>();
        Transform = GetComponent<Transform>();
    }

    // Sometimes OnEnable doesn't run because Awake hasn't actually been executed
    // all the time before the start of the game - this fixes that
    void Start()
    {
        OnEnable();
    }

    void Update()
    {
        // StartPos follows the header height every frame but is not used for sizing here.
        StartPos = headerRect.rect.height;
    }

    void OnEnable()
    {
        if (StartAtHeader)
            Rect.sizeDelta = new Vector2(Rect.sizeDelta.x, RootCanvas.sizeDelta.y - bottomRect.rect.height - headerRect.rect.height);
        else
        {
            if (StartAtSetHeight)
            {
                Debug.Log("START POS: " + Rect.anchoredPosition.y);
                // Example: a 1920 canvas, a 150 bar and an anchored y of -200 give a height of
                // 1570.
                Rect.sizeDelta = new Vector2(Rect.sizeDelta.x, RootCanvas.sizeDelta.y - bottomRect.rect.height + Rect.anchoredPosition.y);
            }
            else
                Rect.sizeDelta = new Vector2(Rect.sizeDelta.x, RootCanvas.sizeDelta.y - bottomRect.rect.height);
        }

        if (StartAtHeader)
            Rect.anchoredPosition = new Vector3(0, -headerRect.rect.height, 0);
    }


}
