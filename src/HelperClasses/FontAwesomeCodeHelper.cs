/*
 * Each constant is a single glyph character, which shows as an icon only in a view whose typeface
 * is FontAwesome, as FontFactory.GetFontAwesome supplies to header icons.
 */
namespace EventApp.HelperClasses
{
    /// <summary>FontAwesome glyphs the screens draw as text.</summary>
    public static class FontAwesomeCodeHelper
    {
        public const string FAVOURITEFILLTAG = "\uf005";
        public const string FAVOURITEHOLOTAG = "\uf006";
        public const string ARROWUP = "\uf106";
        public const string ARROWDOWN = "\uf107";
        public const string CALENDAR = "\uf073";
        public const string CLOCK = "\uf017";
        public const string CROSSICON = "\uf00d";
        public const string REDCROSSICON = "\uf057";
        public const string INFORMATION = "\uf05a";
    }
}
