/*
 * Data for one news entry: ids, comment type and count, the poster's id, alias and image, news
 * type, text, location, timestamp, header and a grouping id.
 */
using System;

public class NewsItemV4
{
    public long NewsId { get; set; }
    public int CommentTypeId { get; set; }
    public byte CommentCount { get; set; }
    public int UserId { get; set; }
    public string Alias { get; set; }
    public string UserImage { get; set; }
    public byte NewsType { get; set; }
    public long NewsTypeId { get; set; }
    public string Description { get; set; }
    public string Country { get; set; }
    public string LocationRegion { get; set; }
    public DateTime DateTime { get; set; }
    public string Header { get; set; }
    public int GroupById { get; set; }
}
