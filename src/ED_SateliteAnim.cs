/*
 * Cycles an Image through the AnimFrame sprites, one frame every 0.3 s, starting from a random
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_SateliteAnim : MonoBehaviour {
    private FadeTimer frameTimer = new FadeTimer();

    Image image;
    public Sprite[] AnimFrame;
    int iAnimFrame = 0;
	
    void Awake()
    {
        image = GetComponent<Image>();
    }

	// Use this for initialization
	void Start () {
        iAnimFrame = Random.Range(0, AnimFrame.Length);
	}
	
	// Update is called once per frame
	void Update () {
        frameTimer.UpdateTransition(Time.deltaTime, System.TimeSpan.FromSeconds(0.3f), true);
        if (frameTimer.TransitionPosition == 1)
		{
            // Reset to zero so the next frame waits a full 0.3 s.
            frameTimer.TransitionPosition = 0;
            iAnimFrame++;
            // Wraps back to the first sprite after the last one.
            if (iAnimFrame >= AnimFrame.Length)
                iAnimFrame = 0;

            image.sprite = AnimFrame[iAnimFrame];
		}

	}
}
