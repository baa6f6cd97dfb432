/// <summary>
/// Result types for What3Words responses, each inheriting a code that defaults to 200 and a message
/// that defaults to "OK". OnlineMapsWhat3WordsFRResult carries bounds, words, map, language and a
/// geometry point. OnlineMapsWhat3WordsSBResult carries an array of items,
/// OnlineMapsWhat3WordsGridResult carries lines with start and end points, and
/// OnlineMapsWhat3WordsLanguagesResult lists language codes and names.
/// </summary>
public abstract class OnlineMapsWhat3WordsResultBase
{
    public int code = 200;
    public string message = "OK";

    public class Bounds : OnlineMapsGeoRect
    {
        /// <summary>
        /// Maps corner points onto the rectangle's edges; setting southwest to (10, 50) sets left
        /// to 10 and bottom to 50.
        /// </summary>
        public OnlineMapsVector2d southwest { get { return new OnlineMapsVector2d(left, bottom); } set { left = value.x; bottom = value.y; } }
        public OnlineMapsVector2d northeast { get { return new OnlineMapsVector2d(right, top); } set { right = value.x; top = value.y; } }
    }
}

public class OnlineMapsWhat3WordsFRResult : OnlineMapsWhat3WordsResultBase
{
    public Bounds bounds;
    public string words;
    public string map;
    public string language;
    public OnlineMapsVector2d geometry;
}

public class OnlineMapsWhat3WordsSBResult : OnlineMapsWhat3WordsResultBase
{
    /// <summary>
    /// The Alias attribute names "suggestions" and "blends" as other JSON keys that can fill this
    /// array.
    /// </summary>
    [OnlineMapsJSON.Alias("suggestions", "blends")]
    public Item[] items;

    public class Item
    {
        public string country;
        public int distance;
        public string words;
        public int rank;
        public OnlineMapsVector2d geometry;
        public string place;
    }
}

public class OnlineMapsWhat3WordsGridResult : OnlineMapsWhat3WordsResultBase
{
    public Line[] lines;

    public class Line
    {
        public OnlineMapsVector2d start;
        public OnlineMapsVector2d end;
    }
}

public class OnlineMapsWhat3WordsLanguagesResult : OnlineMapsWhat3WordsResultBase
{
    public Language[] languages;

    public class Language
    {
        public string code;
        public string name;
        public string native_name;
    }
}
