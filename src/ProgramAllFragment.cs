/*
 * Shows the full program list in a RecyclerView through an ExpandableRecyclerAdapter in
 * ProgramMain mode, or a placeholder when there are no items. OnCreateView picks the list or the
 * placeholder, tells ProgramListingActivity's time-zone bar whether items exist, and builds the
 * adapter through InitAdapter. There are two reload paths. ReloadAllProgramData copies favourite
 * flags from a fresh list onto the held items by programId and then rebuilds the adapter.
 * ReloadAllFilterProgramData replaces the list inside the existing adapter. Both paths use views
 * from OnCreateView, and the filter path also needs an adapter that InitAdapter has already built.
 */
using System.Linq;
using RecyclerWithExpandableView;
using System.Collections.Generic;
using RecyclerWithExpandableView.Model;
using Android.Views;
using Android.Content;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using AndroidX.Fragment.App;
using Android.Widget;
using Android.Content.Res;
using EventApp.HelperClasses;

namespace EventApp
{
    public class ProgramAllFragment : Fragment
    {
        RecyclerView recyclerView;
        List<ProgramItemVM> programItemVms;
        TextView programAllPlaceholder;
        Context context;
        int GlobalEventId;
        /// <summary>
        /// Kept so the filter reload can reuse the adapter; it stays null until InitAdapter runs,
        /// and that happens only if the first list had items.
        /// </summary>
        ExpandableRecyclerAdapter expandableRecyclerAdapter;
        public ProgramAllFragment()
        {

        }

        /// <summary>
        /// The only way to give the fragment data; through the parameterless constructor the list
        /// is null and the placeholder shows.
        /// </summary>
        public ProgramAllFragment(Context context, List<ProgramItemVM> programItemVms, int GlobalEventId)
        {
            this.context = context;
            this.programItemVms = programItemVms;
            this.GlobalEventId = GlobalEventId;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // A fragment that the system rebuilt through the parameterless constructor takes its
            // activity as context; the activity shows a new fragment with the programme.
            context = context ?? Activity;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.Fragment_Program, container, false);
            recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            programAllPlaceholder = view.FindViewById<TextView>(Resource.Id.programAllPlaceholder);
            // True only for a non-null list with at least one item; nothing happens when no
            // handler is set.
            ProgramListingActivity.TimeZoneBarVisibility?.Invoke(programItemVms != null && programItemVms.Count > 0);
            if (programItemVms != null && programItemVms.Any())
            {
                recyclerView.Visibility = ViewStates.Visible;
                programAllPlaceholder.Visibility = ViewStates.Gone;
                InitAdapter();
            }
            else
            {
                // Unlike MyProgramFragment, no text is set here, so the placeholder keeps whatever
                // text the layout gives it.
                recyclerView.Visibility = ViewStates.Gone;
                programAllPlaceholder.Visibility = ViewStates.Visible;
                programAllPlaceholder.SetTextColor(Android.Graphics.Color.Black);
                programAllPlaceholder.SetTypeface(FontFactory.GetFontMedium(context), Android.Graphics.TypefaceStyle.Normal);
            }
            return view;
        }

        void InitAdapter()
        {
            // The app id is read first because it forms the storage keys for the token and the
            // tags; each .Result waits synchronously.
            var appid = AndroidSecureStorage.GetInstance().GetCurrentAppId().Result;
            var authToken = AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appid, "AuthToken")).Result;
            var selectedTags = AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appid, "SelectedTags")).Result;
            expandableRecyclerAdapter = new ExpandableRecyclerAdapter(context, programItemVms, GlobalEventId, selectedTags, authToken, ProgramItemVM.ProgramFragmentType.ProgramMain);
            var layoutManager = new LinearLayoutManager(context, LinearLayoutManager.Vertical, false);
            recyclerView.SetAdapter(expandableRecyclerAdapter);
            recyclerView.SetLayoutManager(layoutManager);
            // The previous adapter's header decoration goes, so one header is drawn.
            if (recyclerView.ItemDecorationCount > 0) recyclerView.RemoveItemDecorationAt(0);
            recyclerView.AddItemDecoration(new RecyclerWithExpandableView.CustomView.HeaderItemDecoration(expandableRecyclerAdapter));
        }

        /// <summary>
        /// Only favourite flags change: items in the new list that are not held are ignored, and
        /// held items missing from the new list keep their flag.
        /// </summary>
        public void ReloadAllProgramData(List<ProgramItemVM> mprogramItemVMs)
        {
            foreach (var item in mprogramItemVMs)
            {
                // Example: a held item with programId 7 and IsFavourite false becomes true when
                // the new list has item 7 marked true; with duplicate ids, only the first held
                // match is updated.
                var exstitem = programItemVms.Where(x => x.programId == item.programId).FirstOrDefault();
                if (exstitem != null)
                {
                    exstitem.IsFavourite = item.IsFavourite;
                }
                // Sub-items of a track are matched by programId against the top-level held list,
                // not against the held items' own sub-item lists.
                if (item.programType == ProgramItemVM.ProgramType.ProgramTrack)
                {
                    // A track item's subProgramItems must be non-null, or the loop throws.
                    foreach (var subitem in item.subProgramItems)
                    {
                        var exstsubitem = programItemVms.Where(x => x.programId == subitem.programId).FirstOrDefault();
                        if (exstsubitem != null)
                        {
                            exstsubitem.IsFavourite = subitem.IsFavourite;
                        }
                    }
                }
            }
            // The held list, now with updated flags, is rebuilt into a new adapter; the scroll
            // state is taken from the old layout manager and applied to the new one.
            var mSavedRecyclerLayoutState = recyclerView.GetLayoutManager()?.OnSaveInstanceState();
            InitAdapter();
            recyclerView.GetLayoutManager()?.OnRestoreInstanceState(mSavedRecyclerLayoutState);
        }

        /// <summary>
        /// Keeps the current adapter, layout manager and header decoration, and hands the new list
        /// to the adapter; visibility of the list and the placeholder is not changed here.
        /// </summary>
        public void ReloadAllFilterProgramData(List<ProgramItemVM> mprogramItemVMs)
        {
            var mSavedRecyclerLayoutState = recyclerView.GetLayoutManager()?.OnSaveInstanceState();
            programItemVms = mprogramItemVMs;
            // The adapter gets the new data first and is then told to redraw every row.
            expandableRecyclerAdapter.SetData(programItemVms);
            expandableRecyclerAdapter.NotifyDataSetChanged();
            // Restores the scroll position saved before the data changed, on the same layout
            // manager.
            recyclerView.GetLayoutManager()?.OnRestoreInstanceState(mSavedRecyclerLayoutState);
        }
    }
}
