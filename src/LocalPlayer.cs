/*
 * Plain data holders for a local player's profile and currencies, a selected player, and
 * notification settings.
 */
using UnityEngine;

public class LocalPlayer
{
	public int Id;
	public string Alias;
	public Sprite Thumbnail;
	public int Credits;
	public int Diamonds;
}

public class SelectedPlayer
{
	public int Id;
	public string Alias;
	public Sprite Thumbnail;
}

public class LocalNotification
{
	public bool isEnabled;
	public bool isSound;
	public bool isVibrate;
}
