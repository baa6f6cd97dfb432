using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Looks texts up by sheet and key in the current language's file, Resources/Languages/EN.json
/// next to the built assembly: {"SHEET": {"key": "text", ...}, ...}. The file is read once, on
/// the first lookup.
/// </summary>
public static class Language
{
    static Dictionary<string, Dictionary<string, string>> sheets;

    /// <summary>
    /// A key asked for without a sheet is looked up in HOME. A key or sheet that is not in the
    /// file logs a warning and returns the key itself.
    /// </summary>
    public static string Get(string key, string sheet = "HOME")
    {
        if (sheets == null)
            sheets = Load();

        Dictionary<string, string> texts;
        string text;
        if (key != null && sheet != null && sheets.TryGetValue(sheet, out texts) && texts.TryGetValue(key, out text))
            return text;

        Debug.LogWarning("Language: no text for key [" + key + "] in sheet [" + sheet + "]");
        return key;
    }

    /// <summary>
    /// Always EN, LocalizationSettings' default: English is the only language shipped, and
    /// nothing in the game chooses another. The "CurrentLanguage" pref is not read; it is the
    /// home screen's record of the language last sent to the server.
    /// </summary>
    public static LanguageCode CurrentLanguage()
    {
        return LanguageCode.EN;
    }

    /// <summary>
    /// A missing file logs an error and leaves every sheet empty.
    /// </summary>
    static Dictionary<string, Dictionary<string, string>> Load()
    {
        string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", CurrentLanguage() + ".json");
        if (!File.Exists(path))
        {
            Debug.LogError("Language: no language file at " + path);
            return new Dictionary<string, Dictionary<string, string>>();
        }

        return JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path));
    }
}
