/*
 * Home-screen tile that, on click, plays its sound through the home screen's AudioSource and
 * passes its Id to a claim method; UpdateText hides text fields left empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_MissionCompleteTile : ED_HomeCardBase {

	public Text Header;
	public Text Mission;
	public Text Info;
	public Text Reward;
	public Text BottomBar;
	public byte TypeId;
	public Image Image;
	public AudioClip SoundEffect;
	[HideInInspector]
	public int Id;

	public void OnClick() {
		HomeScreen.transform.GetComponent<AudioSource>().PlayOneShot(SoundEffect);

		// TypeId 1 is a mission; any other value is treated as a daily reward.
		if (TypeId == 1) HomeScreen.ClaimMissionItem(Id, this);
		else HomeScreen.ClaimDailyRewardItem(Id, this);
	}

	public void UpdateText() {
		Header.gameObject.SetActive(!string.IsNullOrEmpty(Header.text));
		Mission.gameObject.SetActive(!string.IsNullOrEmpty(Mission.text));
		Info.gameObject.SetActive(!string.IsNullOrEmpty(Info.text));
		Reward.gameObject.SetActive(!string.IsNullOrEmpty(Reward.text));
		BottomBar.gameObject.SetActive(!string.IsNullOrEmpty(BottomBar.text));
    }

}
