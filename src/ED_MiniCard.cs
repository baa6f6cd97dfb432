/*
 * Drives a small card that shows either its face (back panel, icon and star sprite) or only its
 * type label, and dims itself with the fade overlay while not selected. Awake finds the parts by
 * child name, so a missing child throws there. Callers set isCardShowing or Stars and then call
 * UpdateCard or UpdateCardShowing to refresh. UpdateCard also sets the selection.
 */
using UnityEngine.UI;
using UnityEngine;

public class ED_MiniCard : MonoBehaviour
{
    #region Private Fields
    Image backPanel;
    [HideInInspector]
    public Image CardIcon;
    Image stars;
    Image fadeOverlay;
    Text cardType;
    #endregion

    #region Public Fields
    [Space(30)]
    public bool isCardShowing = false;
    public bool isSelected = false;
    public int Stars = 1;
    [Header("STARS")]
    public Sprite Star1;
    public Sprite Star2;
    public Sprite Star3;
    public Sprite Star4;
    public Sprite Star5;
    #endregion


    #region MonoBehaviour Callbacks
    private void Awake()
    {
        //connections
        backPanel = transform.Find("BackPanel").GetComponent<Image>();
        CardIcon = transform.Find("Image").GetComponent<Image>();
        stars = transform.Find("Stars").GetComponent<Image>();
        fadeOverlay = transform.Find("Fade").GetComponent<Image>();
        cardType = transform.Find("Type").GetComponent<Text>();
    }

    private void Start()
    {
        // Applies the selection state set in the Inspector on the first frame.
        UpdateCard(isSelected);
    }

    #endregion


    #region Custom Methods
    public void UpdateCard(bool selected)
    {
        fadeOverlay = transform.Find("Fade").GetComponent<Image>();

        isSelected = selected;
        fadeOverlay.enabled = !isSelected;
        UpdateCardShowing();
    }

    public void UpdateCardShowing()
    {
        backPanel.enabled = isCardShowing;
        CardIcon.enabled = isCardShowing;
        stars.enabled = isCardShowing;
        // The type label is shown only while the face is hidden.
        cardType.enabled = !isCardShowing;

        // A Stars value outside 1 to 5 keeps the sprite already on the stars image.
        switch (Stars)
        {
            case 1: stars.sprite = Star1; break;
            case 2: stars.sprite = Star2; break;
            case 3: stars.sprite = Star3; break;
            case 4: stars.sprite = Star4; break;
            case 5: stars.sprite = Star5; break;
        }
    }
    #endregion
}
