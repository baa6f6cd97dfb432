using System;
using System.Collections.Generic;

/// <summary>
/// The API/Business answer: the nearby businesses, the check-ins left and the reward tiles unlocked.
/// </summary>
public class BusinessNearby
{
    public DateTime? UTCDateTimeOfNextCheckin { get; set; }
    public int NumCheckins { get; set; }
    public int NumChackingUntilCard { get; set; }
    public int NumChackingUntilDiamond { get; set; }
    public bool isInstantCheckinsAvailable { get; set; }
    public CheckinCardTile CardTile { get; set; }
    public CheckinDiamondTile DiamondTile { get; set; }
    public List<BusinessNearbyItem> NearbyBusinesses { get; set; } = new List<BusinessNearbyItem>();
}

/// <summary>
/// One business row of the nearby list; distance is in metres.
/// </summary>
public class BusinessNearbyItem : CellDataItem
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Group { get; set; }
    public string OwnerMessage { get; set; }
    public int CheckinReward { get; set; }
    public float distance { get; set; }
    public bool isInRange { get; set; }
    public bool isVIP { get; set; }
    public bool isEnabled { get; set; }
    public int Stock { get; set; }
    public DateTime? LastCheckin { get; set; }
    public string LastCheckinMessage { get; set; }
    public int numCheckinsRemaining { get; set; }
}

public class CheckinCardTile
{
    public int Id { get; set; }
    public string Description { get; set; }
}

public class CheckinDiamondTile
{
    public int Id { get; set; }
    public int TypeId { get; set; }
    public int Diamonds { get; set; }
    public int Credits { get; set; }
    public string Header { get; set; }
    public string Description { get; set; }
    public string Line1 { get; set; }
    public string Line2 { get; set; }
    public string Line3 { get; set; }
}

/// <summary>
/// The body of POST API/UnlockCheckins/.
/// </summary>
public class InstantCheckinsUnlock
{
    public int Id { get; set; }
}
