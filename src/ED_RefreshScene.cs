/*
 * Forwards a refresh call to the assigned ED_BusinessScreen.
 */
using UnityEngine;

public class ED_RefreshScene : MonoBehaviour
{
    public ED_BusinessScreen  BusinessScreen;

    public void Refresh()
    {
        BusinessScreen.Refresh();
    }
}
