/*
 * Rotates a UI element around its z axis by Speed degrees per second; a negative Speed turns it
 * the other way.
 */
using UnityEngine;

public class ED_Spin : MonoBehaviour {
    public float Speed;
    float rotation;

    RectTransform rectTransform;
	
	void Awake() {
        rectTransform = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
        rotation += Time.deltaTime * Speed;
        rectTransform.Rotate(new Vector3(0, 0, Speed * Time.deltaTime));
    }
}
