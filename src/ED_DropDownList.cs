using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A drop-down list: Name shows the current choice; each added item is a button under Items that
/// reports its id and name through ItemClicked.
/// </summary>
public class ED_DropDownList : MonoBehaviour
{
    public delegate void ItemClickedHandler(int id, string name);
    public event ItemClickedHandler ItemClicked;

    public Text Name;
    public Transform Items;

    public void AddItem(string name, int id)
    {
        Button button = new GameObject(name).AddComponent<Button>();
        button.transform.SetParent(Items, false);
        Text text = new GameObject("Text").AddComponent<Text>();
        text.transform.SetParent(button.transform, false);
        text.text = name;
        button.onClick.AddListener(() => { if (ItemClicked != null) ItemClicked(id, name); });
    }

    public void UpdateName(string name)
    {
        Name.text = name;
    }
}
