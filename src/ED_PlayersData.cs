/*
 * A player as read from the list JSON: id, alias, image URL, relation flags and sort date.
 */
using System;



    public class ED_PlayersData
    {
    public int UserId { get; set; }
    public string Alias { get; set; }
    public string ImageUrl { get; set; }
    public bool isFriend { get; set; }
    public bool isFollowing { get; set; }

    public DateTime OrderByDate { get; set; }
}
