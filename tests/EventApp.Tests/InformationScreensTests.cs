/*
 * Drives the information screens through the Android host against the seed event. The constructor
 * clears the event and fetches its instance and participant info, and opening the list loads the
 * items. Tests move around with host commands and check visible texts, image sources, handed-out
 * intents, toasts and dialogs. The static helpers are shared with InformationRulesTests. Dispose
 * resets the host and restores the API base URL, which the failure test points elsewhere.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidHost;
using AndroidX.RecyclerView.Widget;
using EventApp.Core.HelperClasses.APICalls;
using Xunit;

namespace EventApp.Tests
{
    /// <summary>The information screens as the host starts them, on the seed event (its items fetched afresh).</summary>
    public class InformationScreensTests : IDisposable
    {
        /// <summary>
        /// Each test instance starts the server fixture that serves the seed event.
        /// </summary>
        readonly EventServer.EventServerApp server = ServerFixture.Start();
        /// <summary>
        /// The seed's top-level item titles in list order. OpenItem rows 0 to 2 refer to them.
        /// </summary>
        static readonly string[] TopLevel = { "Venue and contact", "Event website", "Floor plan" };

        public InformationScreensTests()
        {
            var seed = server.Seed;
            // Clearing the event empties the cache, so the list must fetch the items afresh.
            SQLClient.getInstance().deleteEvent(seed.EventId);
            APIClient.getInstance().GetCurrentInstanceInformation(seed.AuthToken, seed.EventCode, "").Wait();
            APIClient.getInstance().GetParticipantInfo(seed.AuthToken, seed.EventId).Wait();
        }

        public void Dispose()
        {
            Host.Reset();
            // The base URL is restored here too, since ServerFailureOffersRetryAndCancel changes
            // it and an assert can fail before that test restores it itself.
            APIClient.BaseUrl = server.BaseUrl;
        }

        /// <summary>
        /// Only visible TextViews count, in the order the host reports them.
        /// </summary>
        internal static List<string> Texts(string id) => Host.FindVisible(id).OfType<TextView>().Select(t => t.Text).ToList();
        /// <summary>
        /// Single throws unless exactly one visible TextView has this id.
        /// </summary>
        internal static string Text(string id) => Texts(id).Single();
        internal static string Image(string id) => Host.FindVisible(id).OfType<ImageView>().Single().ImageSource;
        internal static string Do(string command) => Host.Execute(command);
        static Android.Content.Intent Handed => Host.HandedIntents.Last();
        /// <summary>
        /// Returns the text form of the intent inside a chooser, which is what the user would pick
        /// an app for.
        /// </summary>
        static string Chosen(Android.Content.Intent chooser) => chooser.GetExtra(Android.Content.Intent.ExtraIntent).ToString();
        /// <summary>
        /// Loading the list is asynchronous, so this waits until all three top-level titles are
        /// shown.
        /// </summary>
        static void OpenList() { Host.Start("InformationListingActivity"); Assert.True(Host.WaitFor(() => Texts("textView_information_title").Count == 3)); }
        static void OpenItem(int row) { OpenList(); Do("tap informationItemRow " + row); }

        /// <summary>
        /// Reads the stored items for participant groups "A,B", passes the one with the given id to
        /// change, and saves the whole list back.
        /// </summary>
        static void StoreItem(int id, Action<Models.CustomCategories> change)
        {
            var items = SQLClient.getInstance().GetCustomCategoryListWithParticipantGroups(501, "A,B");
            change(items.Find(x => x.customCategoryItemId == id));
            SQLClient.getInstance().SaveCustomCategories(items, 501);
        }

        [Fact]
        public void ListShowsItemsAndFourOfTheUnpinnedFoldersAndPullReloads()
        {
            OpenList();
            Assert.Equal(TopLevel, Texts("textView_information_title"));
            Assert.Equal(new[] { "Sponsors", "Speakers", "Links", "Downloads" }, Texts("textView_information_folder_title"));
            // Four of the six unpinned folders show, as the caption states.
            Assert.Equal("Folders (4 showing 6)", Text("txtShowingFolders"));
            Assert.Equal("Show all", Text("txtShowAll"));

            // Emptying the store and pulling must fetch again; item 201 reappearing in the store
            // shows the reload finished.
            SQLClient.getInstance().SaveCustomCategories(new List<Models.CustomCategories>(), 501);
            Do("pull SwipeRefreshLayout");
            Assert.True(Host.WaitFor(() => SQLClient.getInstance().GetItemFromCustomCategories(201) != null));
            Assert.Equal(TopLevel, Texts("textView_information_title"));
            Assert.Equal("Folders (4 showing 6)", Text("txtShowingFolders"));

            Host.Online = false;
            // An offline pull only shows the network toast.
            Assert.Contains("toast: \"Please check your network connection.\"", Do("pull SwipeRefreshLayout"));
        }

        [Fact]
        public void ServerFailureOffersRetryAndCancel()
        {
            // Nothing listens on port 9 of the loopback address, so the list's fetch fails.
            APIClient.BaseUrl = "http://127.0.0.1:9/";
            Host.Start("InformationListingActivity");
            Assert.True(Host.WaitFor(() => Host.TopDialog != null));
            Assert.Contains("dialog: \"Something went wrong\" [positive: Retry] [negative: Cancel]", Do("screen"));
            Assert.Equal("There is no information to show yet.", Text("txtInformationPlaceholder"));
            // The base URL is restored before Retry, so the retry succeeds and fills the list.
            APIClient.BaseUrl = server.BaseUrl;
            Do("button positive");
            Assert.True(Host.WaitFor(() => Texts("textView_information_title").Count == 3));
        }

        [Fact]
        public void ShowAllListsEveryFolderInTwoColumnsAndBackReturns()
        {
            OpenList();
            Do("tap txtShowAll");
            Assert.Equal("ShowAllFolderActivity", Host.Current.GetType().Name);
            // Show all lists all six folders, including the two the list leaves out.
            Assert.Equal(new[] { "Sponsors", "Speakers", "Links", "Downloads", "Practical info", "Workshops" }, Texts("textView_information_folder_title"));
            var grid = (RecyclerView)Host.FindVisible("InformationFolderRecyclerView").Single();
            Assert.Equal(2, ((GridLayoutManager)grid.GetLayoutManager()).SpanCount);
            Do("tap txtSliderIcon");
            Assert.IsType<InformationListingActivity>(Host.Current);
        }

        [Fact]
        public void FolderOpensItsItemsReloadsOnPullOrAnEmptyCacheAndClosesOnBackOnly()
        {
            OpenList();
            // Folder row 1 is Speakers, which opens the folder screen with its two items.
            Do("tap informationFolderRow 1");
            Assert.IsType<InformationSpeakerActivity>(Host.Current);
            Assert.Equal("Speakers", Text("txtHeading"));
            Assert.Equal(new[] { "Keynote speakers", "Panel speakers" }, Texts("textView_information_title"));
            // After the store is emptied, the pull must refetch the folder's two items.
            SQLClient.getInstance().SaveCustomCategories(new List<Models.CustomCategories>(), 501);
            Do("pull EgoPrivilageSwipeContainer");
            Assert.True(Host.WaitFor(() => Texts("textView_information_title").Count == 2));

            // A key other than Back leaves the folder screen open.
            Host.OnUi(() => Host.Current.OnKeyUp((Keycode)24, null)); // volume up
            Assert.IsType<InformationSpeakerActivity>(Host.Current);
            Host.OnUi(() => Host.Current.OnKeyUp(Keycode.Back, null));
            Assert.IsType<InformationListingActivity>(Host.Current);

            SQLClient.getInstance().SaveCustomCategories(new List<Models.CustomCategories>(), 501);
            // Opening the folder directly on an empty cache fetches its items without a pull.
            Host.Start("InformationSpeakerActivity", new Dictionary<string, string> { ["subId"] = "11", ["FolderName"] = "Speakers" });
            Assert.True(Host.WaitFor(() => Texts("textView_information_title").Count == 2));
        }

        [Fact]
        public void NormalItemShowsTextLinksAddressAndMap()
        {
            OpenItem(0);
            Assert.IsType<InformationDetailsSlideActivity>(Host.Current);
            Assert.Equal("Venue and contact", Text("InformationHeaderTitle"));
            Assert.StartsWith("The summit takes place at Kaapeli. Questions? Call +358 40 123 4567 or write to info@nordictech.example,", Text("txtDescription"));
            // The screen dump lists the tel and mailto links detected in the description.
            Assert.Contains("links in txtDescription: tel:+358401234567, mailto:info@nordictech.example", Do("screen"));
            Do("link txtDescription mailto:info@nordictech.example");
            Assert.Equal("android.intent.action.VIEW data=mailto:info@nordictech.example", Handed.ToString());
            Assert.Equal("Tallberginkatu 1,", Text("txtStreet"));
            Assert.Equal("Helsinki", Text("txtLocation"));
            Do("tap linearInformationMap");
            Assert.IsType<MapActivity>(Host.Current);
            // The map receives the item's coordinates and title as extras.
            Assert.Equal(new object[] { 60.1617, 24.9036, "Venue and contact" }, new[] { "Latitude", "Longitude", "Title" }.Select(k => Host.Current.Intent.GetExtra(k)));
        }

        [Fact]
        public void NormalItemWithoutDescriptionStillShowsAddressAndMap()
        {
            OpenList();
            // A null description still leaves an empty description view, with the address and map
            // in place.
            StoreItem(201, x => x.Description = null);
            Do("tap informationItemRow 0");
            Assert.Equal("", Text("txtDescription"));
            Assert.Equal(new[] { "Tallberginkatu 1,", "Helsinki" }, new[] { Text("txtStreet"), Text("txtLocation") });
            Do("tap linearInformationMap");
            Assert.IsType<MapActivity>(Host.Current);
        }

        [Fact]
        public void NormalItemShowsMediaLinkedSessionsAndParticipants()
        {
            OpenItem(0);
            Assert.Equal(new[] { "The hall", "Welcome video" }, Texts("txtMediaTitle"));
            Do("item 0 gridview");
            Assert.IsType<MediaFullViewActivity>(Host.Current);
            Assert.Equal("The hall", Host.Current.Intent.GetStringExtra("imageTitle"));
            Do("back");
            Do("item 1 gridview");
            Assert.Equal("android.intent.action.VIEW data=https://media.example.com/summit/welcome.mp4 type=video/*", Handed.ToString());

            Assert.Equal(new[] { "Opening keynote", "Design workshop" }, Texts("txtLinkedProgramTitle"));
            Assert.Equal(new[] { "Jonas Berg", "Maria Virtanen" }, Texts("txtParticipantName"));
            // The second participant opens with its id; tapping a linked session opens that
            // session's details.
            Do("item 1 gridParticipantView");
            Assert.IsType<ParticipantDetailsSlideActivity>(Host.Current);
            Assert.Equal("1002", Host.Current.Intent.GetStringExtra("ParticipantId"));
            Do("back");
            Do("item 1 lstCats");
            Assert.IsType<ProgramDetailsSingleActivity>(Host.Current);
            Assert.Equal("Design workshop", Text("txtProgramTitle"));

            // With a session running in picture-in-picture and the app sent home, playing the
            // video shows a toast instead of handing out an intent.
            Host.Start("PictureinPictureActivity", new Dictionary<string, string> { ["ProgramItemId"] = "101" });
            Do("home");
            OpenItem(0);
            Assert.Contains("toast: \"Close video in picture in picture mode in order to play this media\"", Do("item 1 gridview"));
        }

        [Fact]
        public void WebLinkLoadsItsPageWithIconsThatFollowTheHistoryAndSharesTheUnwrappedLink()
        {
            OpenItem(1);
            var web = (WebView)Host.FindVisible("InformationWebView").Single();
            // The WebView loads the stored wrapped link as is, and its back and forward icons
            // start disabled.
            Assert.Equal("https://www.example.com/redirect?url=https://www.example.org/summit", web.Url);
            Assert.Equal("Event website", Text("ProgramImgTitle"));
            Assert.Equal(new[] { "arrow_back_disable", "arrow_forward_disable", "refresh_light" }, new[] { "imgViewBack", "imgViewForward", "imgRefresh" }.Select(Image));
            // Following a link enables back. Going back disables back and enables forward, and
            // forward returns to the followed page.
            Do("link InformationWebView https://www.example.org/summit/agenda");
            Assert.Equal("arrow_back_light", Image("imgViewBack"));
            Do("tap imgViewBack");
            Assert.Equal(new[] { "arrow_back_disable", "arrow_forward_light" }, new[] { "imgViewBack", "imgViewForward" }.Select(Image));
            Do("tap imgViewForward");
            Assert.Equal("https://www.example.org/summit/agenda", web.Url);
            Do("tap txtGlobeIcon");
            // Sharing uses the unwrapped url parameter, not the page currently shown.
            Assert.Equal("android.intent.action.SEND type=text/plain android.intent.extra.TEXT=https://www.example.org/summit", Chosen(Handed));
        }

        [Fact]
        public void PdfItemRendersAndCachesItsPreviewOpensInAViewerAndOffersShare()
        {
            // The preview is cached as the item id plus ".Webp" in the cache directory. Deleting
            // it forces a fresh render.
            var cached = Path.Combine(Application.Context.CacheDir.Path, "203.Webp");
            File.Delete(cached);
            OpenItem(2);
            // Once rendered, the image source is the cached file's absolute path and the loader
            // placeholder is hidden.
            Assert.True(Host.WaitFor(() => Image("pdfImage") == new Java.IO.File(cached).AbsolutePath));
            Assert.Empty(Host.FindVisible("pdfPlaceholderLoaderLayout"));
            Assert.True(File.Exists(cached));
            Do("tap pdfImageLayout");
            Assert.Equal("android.intent.action.VIEW data=" + server.BaseUrl + "files/sample.pdf type=application/pdf", Chosen(Handed));
            Do("tap txtShareIcon");
            Assert.Contains("dialog: \"Select action\"", Do("screen"));
            // The share dialog offers three entries in this order; entry 0 shares the pdf's
            // address.
            Assert.Equal(new[] { "Share", "Open in Browser", "Cancel" }, Host.Visible(Host.TopDialog.ContentView).OfType<TextView>().Select(t => t.Text));
            Do("item 0");
            Assert.Equal("android.intent.action.SEND type=text/plain android.intent.extra.TEXT=" + server.BaseUrl + "files/sample.pdf", Chosen(Handed));

            Host.Reset();
            Host.Online = false;
            // Offline, and opened directly with the pdf link, the screen falls back on the cached
            // preview.
            Host.Start("InformationDetailsSingleActivity", new Dictionary<string, string> { ["subId"] = "203", ["InfoTitle"] = "Floor plan", ["ExternalUrl"] = server.BaseUrl + "files/sample.pdf" });
            Assert.EndsWith("203.Webp", Image("pdfImage"));
            Assert.Equal("Floor plan", Text("ProgramImgTitle"));
            Do("tap txtShareIcon");
            // Entry 2, Cancel, closes the dialog without handing out any intent.
            Do("item 2");
            Assert.Null(Host.TopDialog);
            Assert.Empty(Host.HandedIntents);
        }

        [Fact]
        public void DeepLinkWithoutAnAppToHandleItShowsTheIllegalUrlToast()
        {
            OpenList();
            // Folder row 2 is Links, whose first card is a deep link that no installed app
            // handles.
            Do("tap informationFolderRow 2");
            Assert.Equal("Open in the partner app", Texts("textView_information_title")[0]);
            Assert.Contains("toast: \"Illegal URL: no app on this device opens this link.\"", Do("tap informationCardRow 0"));
            Assert.IsType<InformationSpeakerActivity>(Host.Current);
            // The toast is all that happens: the folder stays open and no intent is handed out.
            Assert.Empty(Host.HandedIntents);
        }

        [Fact]
        public void PagerOpensAtTheTappedItemAndSwipesThroughItsSiblings()
        {
            OpenItem(1);
            // Tapping row 1 opens the pager at page 2 of 3.
            Assert.Contains("pager ViewPager page 2 of 3", Do("screen"));
            Do("page pager 0");
            Assert.Equal("Venue and contact", Text("InformationHeaderTitle"));
            // A Normal page leaves ProgramImgTitle empty, and the pdf page on page 2 shows the
            // share icon.
            Assert.Equal("", Text("ProgramImgTitle"));
            Do("page pager 2");
            Assert.Equal("Floor plan", Text("ProgramImgTitle"));
            Assert.Single(Host.FindVisible("txtShareIcon"));

            Host.Reset();
            OpenList();
            Do("tap informationFolderRow 1");
            Do("tap informationCardRow 1");
            // Inside a folder the pager covers only that folder's two items and opens at the
            // tapped card.
            Assert.Contains("pager ViewPager page 2 of 2", Do("screen"));
            Assert.Equal("Panel speakers", Text("InformationHeaderTitle"));
            Do("page pager 0");
            Assert.Equal("Keynote speakers", Text("InformationHeaderTitle"));
            // Checks the static flag on the folder screen after paging.
            Assert.True(InformationSpeakerActivity.isBack);
        }

        [Fact]
        public void PagerLeavesOutTheItemPinnedToTheMenuAsTheListDoes()
        {
            OpenList();
            // Item 201 pinned to the menu drops out of the list. The pager also skips it, so row
            // 1, Floor plan, becomes page 2 of 2.
            StoreItem(201, x => x.PinnedToMenu = true);
            Host.Reset();
            Host.Start("InformationListingActivity");
            Assert.Equal(new[] { "Event website", "Floor plan" }, Texts("textView_information_title"));
            Do("tap informationItemRow 1");
            Assert.Contains("pager ViewPager page 2 of 2", Do("screen"));
            Assert.Equal("Floor plan", Text("ProgramImgTitle"));
        }

        [Fact]
        public void SpeakerListAdapterBindsTitlesAndTheIconOrImage()
        {
            var items = new List<informationSpeakerBaseClass>
            {
                new informationSpeakerBaseClass { Id = 1, srNo = 1, InformationTitle = "Plain" },
                new informationSpeakerBaseClass { Id = 2, srNo = 2, InformationTitle = "Pictured", InformationImage = "https://img.example/p.png" },
            };
            var activity = new Activity();
            var list = new ListView(activity);
            Host.OnUi(() => list.Adapter = new informationSpeakerListAdapter(activity, items));
            TextView Row(int n, int id) => list.GetChildAt(n).FindViewById<TextView>(id);
            // A row without an image keeps its icon visible and the "Dummy" image. A row with an
            // image hides the icon and shows the image.
            Assert.Equal(new[] { "Plain", "Pictured" }, new[] { 0, 1 }.Select(n => Row(n, Resource.Id.txtInformationTitle).Text));
            Assert.Equal(ViewStates.Visible, Row(0, Resource.Id.txtInformationIcon).Visibility);
            Assert.Equal("Dummy", list.GetChildAt(0).FindViewById<ImageView>(Resource.Id.imgInformation).ImageSource);
            Assert.Equal(ViewStates.Invisible, Row(1, Resource.Id.txtInformationIcon).Visibility);
            Assert.Equal("https://img.example/p.png", list.GetChildAt(1).FindViewById<ImageView>(Resource.Id.imgInformation).ImageSource);
        }

        [Fact]
        public void FolderAdapterHidesTheReusedRowsPreviewsForAnEmptyFolder()
        {
            var folders = new List<InformationFolderClass>
            {
                new InformationFolderClass { Id = 1, InformationFolderTitle = "Full", ListInformationItems = new List<string> { "", "" } },
                new InformationFolderClass { Id = 2, InformationFolderTitle = "Empty", ListInformationItems = new List<string>() },
            };
            var activity = new Activity();
            var adapter = new InformationFolderAdapter(activity, folders);
            RecyclerView.ViewHolder holder = null;
            // One holder is bound to the full folder and then to the empty one. Both preview
            // parents must end Gone, so nothing carries over from the earlier binding.
            Host.OnUi(() => { holder = adapter.OnCreateViewHolder(new RecyclerView(activity), 0); adapter.OnBindViewHolder(holder, 0); adapter.OnBindViewHolder(holder, 1); });
            Assert.Equal(new[] { ViewStates.Gone, ViewStates.Gone }, new[] { Resource.Id.parentImageOne, Resource.Id.parentImageTwo }.Select(id => holder.ItemView.FindViewById<View>(id).Visibility));
        }

        [Fact]
        public void ItemMissingFromTheStoreShowsTheError()
        {
            // An id missing from the store gives exactly one toast.
            Host.Start("InformationDetailsSingleActivity", new Dictionary<string, string> { ["subId"] = "9999" });
            Assert.Single(Host.Toasts);
        }

        [Fact]
        public void VerticalRefreshLayoutTakesAPullButNotASidewaysSwipe()
        {
            var layout = new VerticalRefereshLayout(Application.Context);
            // Presses at (100,100), moves by dx and dy, then moves down to y 300. The
            // non-short-circuit | delivers all three events and is true if any of them was
            // intercepted.
            bool Gesture(float dx, float dy) => layout.OnInterceptTouchEvent(new MotionEvent(MotionEventActions.Down, 100, 100))
                | layout.OnInterceptTouchEvent(new MotionEvent(MotionEventActions.Move, 100 + dx, 100 + dy))
                | layout.OnInterceptTouchEvent(new MotionEvent(MotionEventActions.Move, 100 + dx, 300));
            Assert.True(Gesture(0, 50));
            // A sideways start of 60 across and 5 down is never intercepted, not even on the later
            // move 200 down.
            Assert.False(Gesture(60, 5));
        }
    }
}
