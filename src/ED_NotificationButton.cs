/*
 * Shows a notification badge whose count is capped at 99, with the circle and its text shown only
 * when the count is above zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_NotificationButton : MonoBehaviour
{
    Text NumberOfNotifications;
    private Image CircleImage;
    // Use this for initialization
    void Awake ()
    {
         CircleImage = transform.GetComponent<Image>();
         NumberOfNotifications = transform.Find("Text").GetComponent<Text>();
    }
	
    public void UpdateNotifications(int number)
    {
        // Limit to 99
        if (number > 99) number = 99;
        // For example, 150 displays "99", while 0 or any negative count hides both the circle and
        // the text.
        if (number > 0)
        {
            NumberOfNotifications.text = number.ToString();
            CircleImage.enabled = true;
            NumberOfNotifications.enabled = true;
        }
        else
        {
            CircleImage.enabled = false;
            NumberOfNotifications.enabled = false;
        }
    }
}
