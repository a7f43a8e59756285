using System.Collections.Generic;

/// <summary>
/// The game's texts in English, by key. A key with no text reads as the key itself.
/// </summary>
public static class XLocalization
{
    static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
    {
        { "Game_MyScore", "My score" },
        { "Game_BeatMyScore", "Can you beat it?" },
    };

    public static string Get(string key)
    {
        string text;
        return Texts.TryGetValue(key, out text) ? text : key;
    }
}
