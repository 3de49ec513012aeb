namespace EventApp
{
    public static class ProgramActivity
    {
        /// <summary>Set when the session details were shown, for the programme to know it is returned to.</summary>
        public static bool isBackFromProgram;
    }
}
