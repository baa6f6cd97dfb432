using UnityEngine;

/// <summary>
/// The profile's awards panel: holds the badge images its achievement rows show.
/// </summary>
public class ED_PlayerProfileAwardPanel : MonoBehaviour
{
    public SpriteList Achievements;
}
