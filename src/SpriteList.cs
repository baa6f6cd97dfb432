/*
 * Holds one Sprite for each achievement badge as a separate field. Because the class is
 * Serializable, it appears as a nested group in the Inspector of any component that declares a
 * field of this type. A badge left unassigned there is null.
 */
using UnityEngine;

/// <summary>
/// The achievement badge images, assigned in the Inspector.
/// </summary>
[System.Serializable]
public class SpriteList
{
    public Sprite FirstCustomer;
    public Sprite Own3Businesses;
    public Sprite Earn100CreditsInAWeek;
    public Sprite Visit3Countries;
    public Sprite Checkins10;
    public Sprite Checkins50In24Hours;
    public Sprite Friends5;
    public Sprite FirstTournament;
    public Sprite ProfilePicture;
    public Sprite UpgradeLevel12;
    public Sprite VIP3Businesses;
    public Sprite Checkins100;
    public Sprite Checkins1000;
    public Sprite Earn1000CreditsInAWeek;
    public Sprite Earn10000CreditsInAWeek;
}
