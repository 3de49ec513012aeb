/*
 * Shows a list of program items in a vertical RecyclerView, or a placeholder message when the list
 * is null or empty. OnCreateView finds the views, tells ProgramListingActivity's time-zone bar
 * whether there are items, and calls InitAdapter only when there are. InitAdapter reads the app
 * id, auth token and selected tags from AndroidSecureStorage and builds an
 * ExpandableRecyclerAdapter in MyProgram mode, with a header decoration. ReloadData swaps in a new
 * list later and depends on the views that OnCreateView stored, so it must not run before
 * OnCreateView.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using RecyclerWithExpandableView;
using RecyclerWithExpandableView.Model;
using Android.Views;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Widget;
using Android.Content;
using AndroidX.RecyclerView.Widget;
using EventApp.HelperClasses;

namespace EventApp
{
    public class MyProgramFragment : Fragment
    {
        RecyclerView recyclerView;
        /// <summary>
        /// The list the adapter is built over; ReloadData replaces it wholesale.
        /// </summary>
        List<ProgramItemVM> programItemVms;
        Context context;
        /// <summary>
        /// Passed unchanged into each new adapter.
        /// </summary>
        int GlobalEventId;
        TextView programAllPlaceholder;

        public MyProgramFragment()
        {

        }

        /// <summary>
        /// Only this constructor supplies data; a fragment built through the parameterless one has
        /// a null list, so it shows the empty state, and takes its activity as context.
        /// </summary>
        public MyProgramFragment(Context context, List<ProgramItemVM> programItemVms, int GlobalEventId)
        {
            this.context = context;
            this.programItemVms = programItemVms;
            this.GlobalEventId = GlobalEventId;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            context = context ?? Activity;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.Fragment_Program, container, false);
            recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            programAllPlaceholder = view.FindViewById<TextView>(Resource.Id.programAllPlaceholder);
            // Reports true only for a non-null list with at least one item; the null-conditional
            // call does nothing when no handler is set.
            ProgramListingActivity.TimeZoneBarVisibility?.Invoke(programItemVms != null && programItemVms.Count > 0);
            // The null check comes first because Enumerable.Any throws ArgumentNullException on a
            // null source.
            if (programItemVms != null && programItemVms.Any())
            {
                recyclerView.Visibility = ViewStates.Visible;
                programAllPlaceholder.Visibility = ViewStates.Gone;
                InitAdapter();
            }
            else
            {
                recyclerView.Visibility = ViewStates.Gone;
                programAllPlaceholder.Visibility = ViewStates.Visible;
                // The empty state sets its text, font and colour in code.
                programAllPlaceholder.Text = Resources.GetString(Resource.String.no_favoured_program_summary);
                programAllPlaceholder.SetTypeface(FontFactory.GetFontMedium(context), Android.Graphics.TypefaceStyle.Normal);
                programAllPlaceholder.SetTextColor(Android.Graphics.Color.Black);
            }

            return view;
        }

        void InitAdapter()
        {

            // Each .Result waits synchronously for its storage read; the app id is read first
            // because it forms the keys for the token and the tags.
            var appid = AndroidSecureStorage.GetInstance().GetCurrentAppId().Result;
            var authToken = AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appid, "AuthToken")).Result;
            var selectedTags = AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(appid, "SelectedTags")).Result;
            // A new adapter is built on every call and replaces the one the RecyclerView held
            // before.
            var mAdapter = new ExpandableRecyclerAdapter(context, programItemVms, GlobalEventId, selectedTags, authToken, ProgramItemVM.ProgramFragmentType.MyProgram);
            var layoutManager = new LinearLayoutManager(context, LinearLayoutManager.Vertical, false);
            recyclerView.SetAdapter(mAdapter);
            recyclerView.SetLayoutManager(layoutManager);
            // The previous adapter's header decoration goes, so repeated reloads draw one header.
            if (recyclerView.ItemDecorationCount > 0) recyclerView.RemoveItemDecorationAt(0);
            recyclerView.AddItemDecoration(new RecyclerWithExpandableView.CustomView.HeaderItemDecoration(mAdapter));
        }

        /// <summary>
        /// Replaces the whole list and rebuilds the adapter; the scroll position is saved first and
        /// restored after the new layout manager is set. The list or the empty-state message shows,
        /// as for a new view.
        /// </summary>
        public void ReloadData(List<ProgramItemVM> mprogramItemVMs)
        {
            programItemVms = mprogramItemVMs;
            // Unlike OnCreateView, there is no null check here, so the caller must pass a list,
            // even an empty one.
            recyclerView.Visibility = programItemVms.Any() ? ViewStates.Visible : ViewStates.Gone;
            programAllPlaceholder.Visibility = programItemVms.Any() ? ViewStates.Gone : ViewStates.Visible;
            // The message is set even when the list is shown; it stays hidden in that case.
            programAllPlaceholder.Text = Resources.GetString(Resource.String.no_favoured_program_summary);
            var mSavedRecyclerLayoutState = recyclerView.GetLayoutManager()?.OnSaveInstanceState();
            // InitAdapter runs even for an empty list, so the hidden RecyclerView still gets an
            // adapter and a header decoration.
            InitAdapter();
            // The saved state is applied to the layout manager that InitAdapter has just created,
            // not to the one it was taken from.
            recyclerView.GetLayoutManager()?.OnRestoreInstanceState(mSavedRecyclerLayoutState);
        }
    }
}
