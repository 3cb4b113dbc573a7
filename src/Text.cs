namespace CraftingBook;

/// <summary>
/// The book's own labels come in English and French after the game's language; what the game names
/// with $tokens is localized by the game.
/// </summary>
internal static class Text
{
    public static string Label(string english, string french) => Localization.instance.GetSelectedLanguage() == "French" ? french : english;
    public static string Localize(string text) => Localization.instance.Localize(text);
}
