/*
 * A plain data holder: Cards and Diamonds as strings, an announcement, a flag for showing help,
 * and help items.
 */
using System.Collections.Generic;
public class NewsHeader
{
    public string Cards { get; set; }
    public string Diamonds { get; set; }
    public Announcement Announcement { get; set; }
    public bool showHelp { get; set; }
    public List<HelpItems> Help { get; set; }
}
