/*
 * Runs the programme listing, details-pager and single-details screens in the host, against the
 * shared event server. The constructor deletes the seed event's stored rows, reloads instance and
 * participant data, empties the saved tag filter, turns off local-time display and clears
 * scheduled alarms, so every test starts from the same state; Dispose resets the host and the
 * time-zone flag again. Tests send text commands through Do and read back visible texts, tab
 * titles, stored favourites and the server's favourite list. Tests that change favourites or the
 * server end by restoring the seed state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using AndroidHost;
using AndroidX.RecyclerView.Widget;
using EventApp.Core.HelperClasses.APICalls;
using EventApp.HelperClasses;
using RecyclerWithExpandableView.CustomView;
using RecyclerWithExpandableView.Model;
using Xunit;

namespace EventApp.Tests
{
    /// <summary>The programme screens as the host starts them, on the seed event (its list fetched afresh).</summary>
    public class ProgramScreensTests : IDisposable
    {
        readonly EventServer.EventServerApp server = ServerFixture.Start();
        /// <summary>
        /// Every listing start passes this extra; the reminder test passes it alongside ProgramId
        /// and CameFromReminder.
        /// </summary>
        static readonly Dictionary<string, string> Enabled = new Dictionary<string, string> { ["EnableProgram"] = "true" };

        public ProgramScreensTests()
        {
            var seed = server.Seed;
            SQLClient.getInstance().deleteEvent(seed.EventId);
            // The programme list itself is not fetched here, so opening the listing has to fetch
            // it; OpenList waits for that.
            APIClient.getInstance().GetCurrentInstanceInformation(seed.AuthToken, seed.EventCode, "").Wait();
            APIClient.getInstance().GetParticipantInfo(seed.AuthToken, seed.EventId).Wait();
            // Clearing the saved filter stops tags saved by an earlier test, such as the
            // tag-saving test, from hiding sessions.
            AndroidSecureStorage.GetInstance().SetString(AndroidSecureStorage.GetFormattedAppString(7, "SelectedTags"), "").Wait();
            // This flag is static and the time-zone test switches it to local display, so it is
            // reset both here and in Dispose.
            Utils.ShowProgramsInLocalTimeZone = false;
            AlarmManager.Scheduled.Clear();
        }

        public void Dispose()
        {
            Host.Reset();
            Utils.ShowProgramsInLocalTimeZone = false;
        }

        static List<string> Texts(string id) => Host.FindVisible(id).OfType<TextView>().Select(t => t.Text).ToList();
        static string Text(string id) => Texts(id).Single();
        static Google.Android.Material.Tabs.TabLayout Tabs => (Google.Android.Material.Tabs.TabLayout)Host.FindVisible("tabLayout").Single();
        static string Tab(int n) => ((TextView)Tabs.GetTabAt(n).View.GetChildAt(0)).Text;
        static string Do(string command) => Host.Execute(command);
        /// <summary>
        /// Titles appear only after the fetch fills the list, so the helper waits until at least
        /// one is visible.
        /// </summary>
        static void OpenList() { Host.Start("ProgramListingActivity", Enabled); Assert.True(Host.WaitFor(() => Texts("programItemtxtView").Count > 0)); }
        /// <summary>
        /// A stored MyProgram other than 0 counts as a favourite.
        /// </summary>
        static bool Favourite(int programId) => SQLClient.getInstance().GetItemFromProgramList(programId).MyProgram != 0;
        /// <summary>
        /// Formats a time on 17 September 2030 with the current culture's short time pattern, so
        /// expected times match the screens under any culture.
        /// </summary>
        static string T(int hour, int minute) => new DateTime(2030, 9, 17, hour, minute, 0).ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
        /// <summary>
        /// This is the collapsed list's order: the Cloud track's three sessions stay hidden behind
        /// its row until it is expanded.
        /// </summary>
        static readonly string[] AllTitles = { "Opening keynote", "Lunch", "Networking breakfast", "Design workshop", "Closing panel" };

        [Fact]
        public void ListFetchesAndShowsDaysSessionsTagsAndTheCollapsedTrack()
        {
            OpenList();
            Assert.Equal(AllTitles, Texts("programItemtxtView"));
            Assert.Equal(2, Texts("headerItemTxtView").Count);
            // Local display is off, so the first session reads 09:00 to 10:00 in the event's zone.
            Assert.Equal(T(9, 0) + " - " + T(10, 0), Texts("progDateTimetxtView")[0]);
            Assert.Equal(new[] { "Keynote" }, Texts("tagOneTxtView").Take(1));
            Assert.Equal("Cloud", Text("programTracktxtView"));
            // The count in Show all is the number of sessions hidden inside the collapsed track.
            Assert.Equal("Show all (3)", Text("trackTxtShowMore"));
            Assert.Equal("All Programs", Tab(0));
            // The seed participant starts with one favourite, so the second tab counts 1.
            Assert.Equal("My Programs (1)", Tab(1));
            // The sticky header decoration draws the first day header over the top of the list.
            Assert.Contains("drawn over: \"" + Texts("headerItemTxtView")[0] + "\"", Do("screen"));
        }

        [Fact]
        public void TrackRowExpandsToItsSessionsAndCollapses()
        {
            OpenList();
            // Expanding inserts the track's three sessions right after the keynote; a second tap
            // collapses them and restores Show all (3).
            Do("tap prgTrackItemLayout");
            Assert.Equal(new[] { "Opening keynote", "Cloud foundations", "Scaling services", "Running it in production", "Lunch" }, Texts("programItemtxtView").Take(5));
            Assert.Equal("Show less", Text("trackTxtShowMore"));
            Do("tap prgTrackItemLayout");
            Assert.Equal(AllTitles, Texts("programItemtxtView"));
            Assert.Equal("Show all (3)", Text("trackTxtShowMore"));
        }

        [Fact]
        public void TagFilterAppliesClearsAndIsRestored()
        {
            OpenList();
            Do("tap textFilterIcon");
            Do("tick Keynote");
            Do("button neutral");
            // The neutral button unticks every tag, the negative one closes the dialog without
            // applying, and no dialog is left open.
            Assert.Contains("[ ] \"Keynote\"", Do("screen"));
            Do("button negative");
            Assert.Null(Host.TopDialog);
            Do("tap textFilterIcon");
            Do("tick Keynote");
            Do("tick Workshop");
            Do("button positive");
            // With Keynote and Workshop applied, a matching session inside the track shows as its
            // own row. The filter count reads 2, and the first tab is retitled Filtered.
            Assert.Equal(new[] { "Opening keynote", "Cloud foundations", "Design workshop", "Closing panel" }, Texts("programItemtxtView"));
            Assert.Equal("2", Text("textFilterCount"));
            Assert.Equal("Filtered", Tab(0));
            Assert.StartsWith("Showing: Keynote , Workshop", Text("textfilters"));

            Host.Reset();
            OpenList();
            // After a reset and reopening, TimeZoneBarVisibility holds a single handler, so
            // reopening does not stack subscriptions. The saved filter is restored, which leaves
            // four sessions.
            Assert.Single(ProgramListingActivity.TimeZoneBarVisibility.GetInvocationList());
            Assert.Equal(4, Texts("programItemtxtView").Count);
            // The restored tags open already ticked, so ticking both again unticks them. Applying
            // then clears the filter: all five titles return, the filter bar hides and the tab
            // goes back to All Programs.
            Do("tap textFilterIcon");
            Do("tick Keynote");
            Do("tick Workshop");
            Do("button positive");
            Assert.True(Host.WaitFor(() => Texts("programItemtxtView").Count == 5));
            Assert.Empty(Host.FindVisible("linearFilter"));
            Assert.Equal("All Programs", Tab(0));

            Do("tap textFilterIcon");
            Do("tick Keynote");
            Do("button positive");
            // Keynote alone leaves two sessions, and tapping the filter bar's all-programs text
            // clears the filter without the dialog.
            Assert.Equal(new[] { "Opening keynote", "Closing panel" }, Texts("programItemtxtView"));
            Do("tap textfilterall");
            Assert.Equal(AllTitles, Texts("programItemtxtView"));
            Assert.Equal("All Programs", Tab(0));
        }

        [Fact]
        public void ApplyingSavesTheTickedTagIdsQuotedInTheDialogsOrder()
        {
            OpenList();
            Do("tap textFilterIcon");
            Do("tick Workshop");
            Do("tick Networking");
            Do("button positive");
            // Workshop is ticked before Networking, yet the saved ids follow the dialog's order.
            // Each id sits in single quotes, separated by commas, which is the form the tag query
            // in SQLClient takes.
            Assert.Equal("'3','2'", AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(7, "SelectedTags")).Result);
        }

        [Fact]
        public void StarTogglesTheFavouriteItsReminderAndTheServerState()
        {
            OpenList();
            // One tap fills the star, raises the tab count to 2, stores MyProgram and schedules a
            // reminder carrying the reminder extras. The server is updated asynchronously, hence
            // the wait.
            Do("tap prgItemFavView 0");
            Assert.Equal(FontAwesomeCodeHelper.FAVOURITEFILLTAG, Texts("prgItemFavView")[0]);
            Assert.Equal("My Programs (2)", Tab(1));
            Assert.True(Favourite(101));
            Assert.Contains("ProgramId=101 CameFromReminder=true EnableProgram=true", Do("screen"));
            Assert.True(Host.WaitFor(() => server.GetFavourites(501, 1001).Contains(101)));
            Do("tab tabLayout 1");
            // The My Programs tab lists favourites in time order: the new keynote and the already
            // starred Closing panel.
            Assert.Equal(new[] { "Opening keynote", "Closing panel" }, Texts("programItemtxtView"));

            // Unstarring both rows in this tab drops the count to 0 and removes the alarm from the
            // screen dump.
            Do("tap prgItemFavView 0");
            Do("tap prgItemFavView 1");
            Assert.Equal("My Programs (0)", Tab(1));
            Assert.DoesNotContain("alarm", Do("screen"));
            // Switching away and back rebuilds the tab, which then shows no rows and the
            // empty-list placeholder.
            Do("tab tabLayout 0");
            Do("tab tabLayout 1");
            Assert.Empty(Texts("programItemtxtView"));
            Assert.StartsWith("You have not added any sessions", Text("programAllPlaceholder"));
            Assert.True(Host.WaitFor(() => server.GetFavourites(501, 1001).Count == 0));

            Do("tab tabLayout 0");
            // Row 4 is Closing panel; starring it again puts the shared server back to its seed
            // favourite for later tests.
            Do("tap prgItemFavView 4");
            Assert.True(Host.WaitFor(() => server.GetFavourites(501, 1001).SequenceEqual(new[] { 109 })));
        }

        [Fact]
        public void TimeZonePickerSwitchesTimesAndBar()
        {
            OpenList();
            // The bar starts in the event's zone, labelled with its display name.
            Assert.Equal("Displaying in (UTC+02:00) Helsinki time zone", Text("txttimezone"));
            Do("tap RelativeTimeZone");
            Do("tap txtLocalTimeZone");
            var helsinki = TimeZoneInfo.FindSystemTimeZoneById("Europe/Helsinki");
            // The expected local time is the event's 09:00 converted from Helsinki to the device
            // zone.
            var local = TimeZoneInfo.ConvertTime(new DateTime(2030, 9, 17, 9, 0, 0), helsinki, TimeZoneInfo.Local);
            Assert.StartsWith(T(local.Hour, local.Minute) + " - ", Texts("progDateTimetxtView")[0]);
            // In local mode the bar shows the device zone id with underscores turned into spaces.
            Assert.Equal("Displaying in " + TimeZoneInfo.Local.Id.Replace('_', ' ') + " time zone", Text("txttimezone"));
            Do("tap RelativeTimeZone");
            Do("tap txtEventTimeZone");
            Assert.Equal(T(9, 0) + " - " + T(10, 0), Texts("progDateTimetxtView")[0]);
        }

        [Fact]
        public void PullReloadsFromTheServerOnlineAndKeepsTheStoredListOffline()
        {
            OpenList();
            // This clears the favourite only in storage. A pull reloads from the server, which
            // still holds it, so the row's star fills again.
            SQLClient.getInstance().SetMyProgram(109, 0, 501);
            Do("pull swipeRefreshLayout");
            Assert.True(Host.WaitFor(() => Favourite(109) && Texts("prgItemFavView")[4] == FontAwesomeCodeHelper.FAVOURITEFILLTAG));
            Host.Online = false;
            // Offline, a pull only toasts, and the stored list stays as it was.
            Assert.Contains("toast: \"Internet connection required\"", Do("pull swipeRefreshLayout"));
            Assert.Equal(AllTitles, Texts("programItemtxtView"));

            Host.Online = true;
            // With the event removed the reload fails; the test checks only that the refresh
            // spinner stops, then restores the event for the other tests.
            server.RemoveEvent(501);
            try
            {
                Do("pull swipeRefreshLayout");
                Assert.True(Host.WaitFor(() => !Host.FindVisible("swipeRefreshLayout").OfType<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>().Single().Refreshing));
            }
            finally
            {
                server.RestoreEvent(501);
            }
        }

        [Fact]
        public void DetailsPagerFollowsTheSessionStarCalendarAndBack()
        {
            OpenList();
            // Opening row 4 starts the pager on Closing panel, and page 0 is the keynote, so the
            // pager pages the same list the listing showed.
            Do("tap prgParentItemLayout 4");
            Assert.IsType<ProgramDetailsSlideActivity>(Host.Current);
            Assert.Equal("Closing panel", Text("txtProgramTitle"));
            Assert.Equal(FontAwesomeCodeHelper.FAVOURITEFILLTAG, Text("txt_program_favicon"));
            Do("page pager 0");
            Assert.Equal("Opening keynote", Text("txtProgramTitle"));
            Assert.Equal(FontAwesomeCodeHelper.FAVOURITEHOLOTAG, Text("txt_program_favicon"));
            Do("tap txt_program_favicon");
            Assert.True(Favourite(101));
            // The sessions button and a confirming positive button hand the platform an insert
            // intent carrying the session title.
            Do("tap btnSessions");
            Do("button positive");
            var insert = Host.HandedIntents.Last();
            Assert.Equal(Android.Content.Intent.ActionInsert, insert.Action);
            Assert.Equal("Opening keynote", insert.GetStringExtra("title"));
            Do("back");
            Assert.IsType<ProgramListingActivity>(Host.Current);
            // Returning leaves exactly one decoration on the list, so coming back does not add a
            // second header decoration. The star set in the details shows on the row and in the
            // tab count.
            Assert.Single(Host.FindVisible("recyclerView").OfType<RecyclerView>().Single().Decorations);
            Assert.Equal(FontAwesomeCodeHelper.FAVOURITEFILLTAG, Texts("prgItemFavView")[0]);
            Assert.Equal("My Programs (2)", Tab(1));
            // Unstarring the keynote puts the server back to the seed favourite.
            Do("tap prgItemFavView 0");
            Assert.True(Host.WaitFor(() => server.GetFavourites(501, 1001).SequenceEqual(new[] { 109 })));

            // The last favourite dropped in its details leaves My Programs empty.
            Do("tab tabLayout 1");
            // Row 0 of My Programs is now the only favourite; unstarring it in the details and
            // going back empties the tab. Row 4 is then starred again to restore the seed state.
            Do("tap prgParentItemLayout 0");
            Do("tap txt_program_favicon");
            Do("back");
            Assert.True(Host.WaitFor(() => server.GetFavourites(501, 1001).Count == 0));
            Assert.Empty(Texts("programItemtxtView"));
            Assert.StartsWith("You have not added any sessions", Text("programAllPlaceholder"));
            Do("tab tabLayout 0");
            Do("tap prgItemFavView 4");
            Assert.True(Host.WaitFor(() => server.GetFavourites(501, 1001).SequenceEqual(new[] { 109 })));
        }

        [Fact]
        public void ReminderOpensTheSessionOnceAndARemovedEventLeadsToAddEvent()
        {
            // Before the programme is stored, the list is fetched first; a session taken out of My
            // Programs since then opens no details at the next resume.
            Host.Start("ProgramListingActivity", new Dictionary<string, string> { ["ProgramId"] = "109", ["CameFromReminder"] = "true", ["EnableProgram"] = "true" });
            // Opening from a reminder still selects the first tab once the fetched list is shown.
            Assert.True(Host.WaitFor(() => Texts("programItemtxtView").Count > 0));
            Assert.Equal(0, Tabs.SelectedTabPosition);
            SQLClient.getInstance().SetMyProgram(109, 0, 501);
            Do("tap prgParentItemLayout 0");
            // Going back resumes the listing with the reminder extras still set, and that resume
            // must not crash or leave the listing.
            Assert.DoesNotContain("crash", Do("back"));
            Assert.IsType<ProgramListingActivity>(Host.Current);
            SQLClient.getInstance().SetMyProgram(109, 1, 501);
            Host.Reset();

            OpenList();
            // With the favourite restored, opening the list schedules its alarm. Firing it opens
            // the details on Closing panel, and going back lands on the My Programs tab.
            Assert.Contains("alarm 0: 2030-09-18 15:50 ProgramListingActivity ProgramId=109", Do("screen"));
            Do("fire 0");
            Assert.IsType<ProgramDetailsSlideActivity>(Host.Current);
            Assert.Equal("Closing panel", Text("txtProgramTitle"));
            Do("back");
            Assert.IsType<ProgramListingActivity>(Host.Current);
            Assert.Equal(1, Tabs.SelectedTabPosition);

            // When the server no longer has the event, a reminder start raises a dialog. Its
            // positive button leads to AddEventActivity and deletes the event's stored programme.
            // The finally block restores the event for later tests.
            server.RemoveEvent(501);
            try
            {
                Host.Start("ProgramListingActivity", new Dictionary<string, string> { ["ProgramId"] = "109", ["CameFromReminder"] = "true", ["EnableProgram"] = "true" });
                Assert.True(Host.WaitFor(() => Host.TopDialog != null));
                Do("button positive");
                Assert.IsType<AddEventActivity>(Host.Current);
                Assert.Null(SQLClient.getInstance().GetItemFromProgramList(109));
            }
            finally
            {
                server.RestoreEvent(501);
            }
        }

        [Fact]
        public void SingleDetailsShowTheSessionWithAWorkingStar()
        {
            // This test starts the single-details screen directly rather than through the listing,
            // so the programme is first fetched into storage here.
            APIClient.getInstance().GetPrograms(server.Seed.AuthToken, 501).Wait();
            Host.Start("ProgramDetailsSingleActivity", new Dictionary<string, string> { ["ProgramId"] = "107" });
            Assert.Equal("Design workshop", Text("txtProgramTitle"));
            // Times show in the event's zone, because local display is off.
            Assert.Equal(T(9, 30) + " - " + T(11, 0), Text("txtProgramTime"));
            Assert.Equal(FontAwesomeCodeHelper.FAVOURITEHOLOTAG, Text("txt_program_favicon"));
            // The star toggles both ways here, and each tap is written straight to the stored row.
            Do("tap txt_program_favicon");
            Assert.Equal(FontAwesomeCodeHelper.FAVOURITEFILLTAG, Text("txt_program_favicon"));
            Assert.True(Favourite(107));
            Do("tap txt_program_favicon");
            Assert.False(Favourite(107));
        }

        [Fact]
        public void MyProgramRecyclerAdapterBindsRowsUnderAStickyHeaderAndToastsATappedTitle()
        {
            // A header and one session, built by hand, so the adapter is tested without the
            // server.
            var items = new List<ProgramItemVM>
            {
                new ProgramItemVM { programType = ProgramItemVM.ProgramType.ProgramHeader, title = "Day one" },
                new ProgramItemVM { programType = ProgramItemVM.ProgramType.ProgramItem, title = "Opening keynote" },
            };
            var list = new RecyclerView(Application.Context);
            Host.OnUi(() =>
            {
                var adapter = new MyProgramRecyclerAdapter(Application.Context, items);
                list.SetAdapter(adapter);
                // HeaderItemDecoration takes the adapter so it can draw the current header over
                // the rows, which Describe reports.
                list.AddItemDecoration(new HeaderItemDecoration(adapter));
            });
            Assert.Equal("Day one", ((TextView)list.GetChildAt(0)).Text);
            var title = list.GetChildAt(1).FindViewById<TextView>(Resource.Id.programItemtxtView);
            Assert.Equal("Opening keynote", title.Text);
            Assert.Equal("drawn over: \"Day one\"", list.Describe());
            Host.OnUi(() => title.PerformClick());
            // A tapped title raises a toast whose text ends with the session title.
            Assert.Equal(new[] { "The Item is Clicked Opening keynote" }, Host.Toasts);
        }
    }
}
