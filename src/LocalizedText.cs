using System.Linq;
using UnityEngine;

/// <summary>
/// Texts of the static table "text" in the system's language: Russian, Polish, else English.
/// </summary>
public static class LocalizedText
{
    /// <summary>
    /// The key itself when the table has no row for it.
    /// </summary>
    public static string GetText(string key)
    {
        StaticData.text row = StaticDb.Instance.text.Values.FirstOrDefault(t => t.key.Value == key);
        if (row == null)
            return key;
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Russian:
                return row.ru.Value;
            case SystemLanguage.Polish:
                return row.pl.Value;
        }
        return row.en.Value;
    }
}
