/*
 * A list button for one subcategory. A click passes its header text, Id, Credits and Diamonds to
 * AddBusinessScreen.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_SubCategoryItem : MonoBehaviour
{
    [HideInInspector]
    public int Id;

    public Text Header;
    public Text Level;
    public Text Price;

    public int Credits;
    public int Diamonds;

    Button button;

    [HideInInspector]
    public ED_AddBusiness AddBusinessScreen;

    // Use this for initialization
    void Awake()
    {
        button = GetComponent<Button>();
    }

    void Start()
    {
        // AddBusinessScreen must be assigned before any click, or the listener throws.
        button.onClick.AddListener(() => {
            AddBusinessScreen.SubCategorySelected(Header.text, Id, Credits, Diamonds);
        });
    }
}
