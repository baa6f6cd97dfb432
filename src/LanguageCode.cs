/// <summary>
/// The game's languages, named by their upper-case language code (LocalizationSettings matches
/// codes against these names). Only EN ships a language file.
/// </summary>
public enum LanguageCode
{
    EN,
    FR
}
