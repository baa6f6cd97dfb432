using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ED_PlayerVIPButton : MonoBehaviour
{
  [SerializeField]
  private ED_ScreenV2 Screen;
  [HideInInspector]
  public int BusinessId;
  public Button Button;

  void Awake()
  {
    // Note, grabbing the button is assuming this component is directly attached to a Button gameobject
    if (Button == null)
      Button = GetComponent<Button>();
    // Clicks are wired only if a Button was assigned or found on this GameObject.
    if (Button)
      Button.onClick.AddListener(OnClicked);
  }
  void OnClicked() {
    // The selected business is set before the screen change.
    ED_GreedCityManager.SelectedBusiness.Id = BusinessId;
    Screen.GoToScreen(ScreenName.BusinessMain, true);
  }
}
