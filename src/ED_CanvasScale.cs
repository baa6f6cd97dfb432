/*
 * On Awake, sets the CanvasScaler's match by the screen's height-to-width ratio and reports that
 * ratio in an optional Text and the log.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_CanvasScale : MonoBehaviour
{

    CanvasScaler canvasScaler;

    public Text text;

    void Awake()
    {
        canvasScaler = gameObject.GetComponent<CanvasScaler>();

        float aspect = (float)Screen.height / (float)Screen.width;

        // Ratios above 1.78 match width (0): 2400/1080 ≈ 2.22 gives 0, and 1920/1080 ≈ 1.778 gives
        // 1.
        if (aspect > 1.78f)
        {
            canvasScaler.matchWidthOrHeight = 0;
        }
        else
        {
            canvasScaler.matchWidthOrHeight = 1;
        }

        if (text != null)
            text.text = "ASPECT RATIO: " + aspect + System.Environment.NewLine + Screen.height + System.Environment.NewLine + Screen.width;

        Debug.Log("ASPECT RATIO: " + aspect);



    }


}
