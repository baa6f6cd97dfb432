using UnityEngine;

public class ED_MenuPanelResize : MonoBehaviour
{
	RectTransform rect;
	public RectTransform TargetPanel;

	void Awake() 
	{
		rect = GetComponent<RectTransform>();
	}

	// Update is called once per frame
	void Update () 
	{
		// Copied every frame so this panel follows the target's size as it changes.
		rect.sizeDelta = TargetPanel.sizeDelta;
	}
}
