// Stand-in for an outside attribute that src/ puts on text properties of a row item (UnicodeUnit); it does nothing here.
public sealed class UnicodeUnitAttribute : System.Attribute { }
