using UnityEngine;

/// <summary>
/// A tab of a tab panel controller; the controller shows one tab at a time.
/// </summary>
public class ED_TabPanel : MonoBehaviour
{
    public ED_TabPanelController TabPanelController;
}

public class ED_TabPanelController : MonoBehaviour
{
    ED_TabPanel current;

    public void ChangeTab(ED_TabPanel tab)
    {
        if (current != null) current.gameObject.SetActive(false);
        tab.gameObject.SetActive(true);
        current = tab;
    }
}
