/*
 * Types out the starting text of the object named Text, one character every TimeBetweenCharacters
 * seconds, onto a label that starts empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_TutorialText : MonoBehaviour
{
    public float TimeBetweenCharacters = 0.2f;
    float elapsedTime = 0;
    Text Text;
    string pendingText;
	void Awake ()
    {
        Text = GameObject.Find("Text").GetComponent<Text>();
        pendingText = Text.text;
        Text.text = "";
	}

    void Update()
    {
        if (pendingText.Length == 0) return;

        elapsedTime += Time.deltaTime;
        if (elapsedTime >= TimeBetweenCharacters)
        {
            // Leftover time carries over, so a 0.25 s frame at 0.2 s spacing keeps 0.05 s, and
            // only one character is added per frame.
            elapsedTime -= TimeBetweenCharacters;
            string newText = pendingText.Remove(1, pendingText.Length - 1);
            pendingText = pendingText.Remove(0, 1);
            Text.text += newText;
        }
    }
}
