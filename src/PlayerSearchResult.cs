using System.Collections.Generic;

/// <summary>
/// One page of API/Search: the server's total for the search and the page's results.
/// </summary>
public class PlayerSearchResult
{
    public int TotalResults { get; set; }
    public List<SearchResultItem> SearchResults { get; set; } = new List<SearchResultItem>();
}

public class SearchResultItem
{
    public int Id { get; set; }
    public string Alias { get; set; }
    public string Image { get; set; }
    public string Location { get; set; }
}
