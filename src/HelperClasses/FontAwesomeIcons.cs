namespace EventApp.HelperClasses
{
    public static class FontAwesomeIcons
    {
        public const string fa_angle_left = "\uf104";
        public const string fa_calendar_plus_o = "\uf271";
    }
}
