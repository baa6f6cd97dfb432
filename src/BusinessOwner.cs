using System;

/// <summary>
/// The owner of a business as the business details carry it.
/// </summary>
public class BusinessOwner
{
    public int UserId { get; set; }
    public string Alias { get; set; }
    public string ImageURL { get; set; }
    public bool isOwner { get; set; }
    public bool isFounder { get; set; }
    public DateTime OwnedSince { get; set; }
}
