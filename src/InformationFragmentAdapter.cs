using System.Collections.Generic;
using AndroidX.Fragment.App;

namespace EventApp
{
    /// <summary>
    /// The information pager's pages: one InformationFragment per item id, in list order.
    /// </summary>
    public class InformationFragmentAdapter : FragmentStatePagerAdapter
    {
        private readonly List<string> informationIds;

        public InformationFragmentAdapter(FragmentManager fm, List<string> informationIds) : base(fm)
        {
            this.informationIds = informationIds;
        }

        public override int Count => informationIds.Count;

        public override Fragment GetItem(int position)
        {
            return new InformationFragment(informationIds[position]);
        }
    }
}
