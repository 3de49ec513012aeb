namespace EventApp
{
    /// <summary>
    /// The information screen reached from the side menu.
    /// </summary>
    public class InformationActivity : BaseActivity
    {
        /// <summary>
        /// Set when a folder's screen was shown, so the information screen knows it is returned to.
        /// </summary>
        public static bool isBackFromDetails;
    }
}
