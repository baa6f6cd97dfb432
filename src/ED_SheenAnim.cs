/*
 * Repeatedly slides the object from its starting local position up by OffsetY as the fade timer's
 * transition position rises from 0 to 1, then snaps it back and waits for DelayTime.
 */
using System;

using UnityEngine;

public class ED_SheenAnim : MonoBehaviour
{
    #region Variables
    public float DelayTime;

    RectTransform Rect;
    Vector3 startPosition;

    FadeTimer timer = new FadeTimer();
    public float OffsetY = 100;

    float elapsedTime = 0;
    #endregion

    #region Lifecycle
    private void Awake()
    {
        Rect = GetComponent<RectTransform>();
        startPosition = Rect.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        elapsedTime += Time.deltaTime;

        // elapsedTime keeps counting during a pass and is reset only when one starts, so DelayTime
        // is measured from the previous start.
        if (timer.TransitionPosition == 0)
        {
            if (elapsedTime >= DelayTime)
                elapsedTime = 0;
            else
                return;
        }

        timer.UpdateTransition(Time.deltaTime, TimeSpan.FromSeconds(1f), true);

        if (timer.TransitionPosition == 1)
            timer.TransitionPosition = 0;

        var y = Mathf.Lerp(startPosition.y, startPosition.y + OffsetY, timer.TransitionPosition);
        Rect.localPosition = new Vector3(startPosition.x, y, startPosition.z);
    }
    #endregion
}
