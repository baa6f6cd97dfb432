using UnityEngine;

/// <summary>
/// The popup offering to unlock instant check-ins; its buttons call the screen's UnlockInstantCheckins
/// and ClosePopup.
/// </summary>
public class ED_InstantCheckinUnlock : MonoBehaviour
{
}
