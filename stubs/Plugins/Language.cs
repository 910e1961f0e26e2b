// Stand-in for the localisation plug-in: Language.Get reads key=value lines from
// Assets/Resources/Languages/<code>.txt for the current language (a player setting, English by default).
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public enum LanguageCode { EN, PT }

public static class Language
{
    static Dictionary<string, string> sStrings;
    static LanguageCode sLoaded;
    public static LanguageCode Current = LanguageCode.EN;

    public static LanguageCode CurrentLanguage() { return Current; }

    public static string Get(string key)
    {
        if (sStrings == null || sLoaded != Current)
        {
            sLoaded = Current;
            sStrings = new Dictionary<string, string>();
            string file = Path.Combine(Application.dataPath, "Resources", "Languages", Current + ".txt");
            foreach (var line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
            {
                int eq = line.IndexOf('=');
                if (eq > 0) sStrings[line.Substring(0, eq)] = line.Substring(eq + 1);
            }
        }
        string value;
        if (key != null && sStrings.TryGetValue(key, out value)) return value;
        Debug.LogWarning("Language.Get: no string for key " + key);
        return string.Empty;
    }
}
