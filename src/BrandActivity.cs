using AndroidX.AppCompat.App;

namespace EventApp
{
    /// <summary>The event's brand home screen; the picture-in-picture player names it as its parent.</summary>
    public class BrandActivity : AppCompatActivity
    {
    }
}
