using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// List entry for one main category; whoever creates it sets Id and AddBusinessScreen.
/// </summary>
public class ED_CategoryItem : MonoBehaviour
{
    [HideInInspector]
    public int Id;

    public Text Header;
    public Text SubHeader;

    Button button;

    [HideInInspector]
    public ED_AddBusiness AddBusinessScreen;

    void Awake()
    {
        button = GetComponent<Button>();
    }

    void Start()
    {
        button.onClick.AddListener(() => {
            AddBusinessScreen.CategorySelected(Header.text, Id);
        });
    }
}
