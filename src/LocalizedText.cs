using System.Linq;

/// <summary>
/// Texts of the static table "text", in English.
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
        return row.en.Value;
    }
}
