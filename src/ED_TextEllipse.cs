using System;
using UnityEngine;
using UnityEngine.UI;

public class ED_TextEllipse : MonoBehaviour
{
	public int Width = 45;
	private Text text = null;
	private string shortenedText = null;
	// Use this for initialization
	void Start ()
	{
		text = this.GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Shortened text is still longer than Width, so matching shortenedText stops it being cut again
		// every frame.
		if (text.text.Length > Width && shortenedText != text.text)
		{
			text.text = text.text.Remove(Width);
			text.text = text.text.TrimEnd();
			text.text += "...";
			shortenedText = text.text;
		}
	}
}
