// Stand-in for the ViewPagerIndicator library (DK.Ostebaronen.Droid.ViewPagerIndicator): the indicator type.
namespace DK.Ostebaronen.Droid.ViewPagerIndicator
{
    public interface IPageIndicator { }
}
