/*
 * Forwards clicks on this object's Button to the assigned screen, passing the model's type id, id
 * and name.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_DropDownListButton : MonoBehaviour
{
    public ED_DropDownListItemModel Model;

    Button button;

    public ED_ScreenV2 Screen;

    private void Awake()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(() =>
        {
            Screen.DropDownListClicked(Model.TypeId, Model.Id, Model.Name);
        });
    }
}
