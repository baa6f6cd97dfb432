/*
 * Spins three satellite images in a loop. Two timers restart from 0 whenever they read exactly 1,
 * one with a 7 second cycle and one with 12. Satellite 1 turns a full circle clockwise from 0,
 * satellite 2 a full circle counterclockwise from 90 degrees, and satellite 3 clockwise from 226
 * degrees on the slower cycle.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ED_FindingLocation : MonoBehaviour {

    public Image Satelite1;
    public Image Satelite2;
    public Image Satelite3;

    FadeTimer rotationCycle = new FadeTimer();
    FadeTimer slowRotationCycle = new FadeTimer();
    // Update is called once per frame
    void Update () {
        rotationCycle.UpdateTransition(Time.deltaTime, TimeSpan.FromSeconds(7), true);

        if (rotationCycle.TransitionPosition == 1)
            rotationCycle.TransitionPosition = 0;

        slowRotationCycle.UpdateTransition(Time.deltaTime, TimeSpan.FromSeconds(12), true);

        if (slowRotationCycle.TransitionPosition == 1)
            slowRotationCycle.TransitionPosition = 0;


        Satelite1.rectTransform.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(0, -360, rotationCycle.TransitionPosition));
        Satelite2.rectTransform.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(90, 450, rotationCycle.TransitionPosition));
        Satelite3.rectTransform.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(226, -134, slowRotationCycle.TransitionPosition));
    }
}
