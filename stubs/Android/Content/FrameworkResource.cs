// Stand-in for the framework's resource ids (Android.Resource) that the app names.
namespace Android
{
    public partial class Resource
    {
        public partial class Attribute
        {
            public const int StatePressed = 16842919;
        }

        public partial class Color
        {
            public const int Transparent = 17170445;
        }

        public partial class Layout
        {
            public const int SimpleSpinnerDropDownItem = 17367049;
        }
    }
}
