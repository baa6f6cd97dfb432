/*
 * Describes a card as returned to ED_Card by the Cards and CardPickRandom requests. CardDetails
 * carries name, rank, type and timing, and each CardItems entry is one line of prefix, bold value
 * and suffix with an icon path.
 */
using System;
using System.Collections.Generic;

public class CardDetails
{
    public int CardId { get; set; }
    public int PlayerCardId { get; set; }
    public string PlayerAlias { get; set; }
    public string PlayerThumbnail { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public byte Rank { get; set; }
    public string ValidUntil { get; set; }
    public string ImageThumbnail { get; set; }
    public string CardImage { get; set; }
    public int PlayedByUserId { get; set; }
    public DateTime? DatePlayed { get; set; }
    public byte CardTypeId { get; set; }
    public List<CardItems> CardItems { get; set; }          
    public int HoursInPlay { get; set; }
    public DateTime? ValidUntilDateTime { get; set; }

    /// <summary>
    /// A response with no CardItems field keeps this empty list, so the rows loop in ED_Card sees
    /// no items instead of null.
    /// </summary>
    public CardDetails()
    {
        CardItems = new List<CardItems>();
    }
}

public class CardItems
{        
    public string CardItemIcon { get; set; }
    public string Prefix { get; set; }
    public string Suffix { get; set; }
    public string BoldValue { get; set; }
    public bool isNegative { get; set; }
}
