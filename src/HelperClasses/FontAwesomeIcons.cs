/*
 * Glyphs as chars; the information pager calls ToString for its back icon.
 */
namespace EventApp.HelperClasses
{
    public static class FontAwesomeIcons
    {
        public const char fa_angle_left = '\uf104';
        public const char fa_calendar_plus_o = '\uf271';
    }
}
