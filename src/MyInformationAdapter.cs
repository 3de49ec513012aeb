/*
 * Binds a list of key-value rows to a list view. Each row inflates or reuses the myinformation_row
 * layout and fills two text views, the key in medium weight and the value in regular. The adapter
 * keeps a reference to the caller's list rather than a copy, so it reads that list's current
 * contents on each call.
 */
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace EventApp
{
    /// <summary>The my-information rows, each key above its value.</summary>
    public class MyInformationAdapter : BaseAdapter<MyInformationBaseClass>
    {
        readonly Activity context;
        readonly List<MyInformationBaseClass> items;

        public MyInformationAdapter(Activity context, List<MyInformationBaseClass> items)
        {
            this.context = context;
            this.items = items;
        }

        public override MyInformationBaseClass this[int position] => items[position];

        public override int Count => items.Count;

        public override long GetItemId(int position)
        {
            // Returns the row's own Id, so row ids are only as distinct as the Ids in the list.
            return items[position].Id;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Reuses a recycled row when the list view passes one in. Its text views and fonts are
            // looked up and set again on every call.
            var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.myinformation_row, parent, false);
            var txtKey = view.FindViewById<TextView>(Resource.Id.txtMyInfoKey);
            var txtValue = view.FindViewById<TextView>(Resource.Id.txtMyInfoValue);
            txtKey.SetTypeface(FontFactory.GetFontMedium(context), TypefaceStyle.Normal);
            txtValue.SetTypeface(FontFactory.GetFontRegular(context), TypefaceStyle.Normal);
            txtKey.Text = items[position].KeyInformation;
            txtValue.Text = items[position].KeyValue;
            return view;
        }
    }
}
