/*
 * GetLanguageEnum matches a code against LanguageCode member names without regard to case, and
 * logs an error and returns EN when nothing matches.
 */
using UnityEngine;

[System.Serializable]
public class LocalizationSettings : ScriptableObject
{
	public bool useSystemLanguagePerDefault = true;
	public string defaultLangCode = "EN";
    public string[] sheetTitles;

    public static LanguageCode GetLanguageEnum(string langCode)
    {
        langCode = langCode.ToUpper();

        foreach (LanguageCode lang in System.Enum.GetValues(typeof(LanguageCode)))
        {
            if (lang + "" == langCode)
            {               
                return lang;
            }
        }

        Debug.LogError("ERORR: There is no language: [" + langCode + "]");
        return LanguageCode.EN;
    }
}
