/*
 * Tests the rules behind the information screens on items written straight into the local store
 * for event 501. The rules covered are folder grouping, pinned folders, folder previews and
 * counts, link handling by kind, unwrapping of shared links, phone and email markup, and which
 * siblings the pager pages through. Store replaces the event's stored data so each test sees only
 * its own items. Open starts an activity through the host, and the shared helpers come from
 * InformationScreensTests. Dispose resets the host after each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidHost;
using EventApp.Core.HelperClasses.APICalls;
using EventApp.Models;
using Xunit;
using static EventApp.Tests.InformationScreensTests;

namespace EventApp.Tests
{
    /// <summary>The rules the information screens rest on, on items stored for the seed event.</summary>
    public class InformationRulesTests : IDisposable
    {
        /// <summary>
        /// Each test instance starts the server fixture, whose BaseUrl and Seed the link and pager
        /// tests use.
        /// </summary>
        readonly EventServer.EventServerApp server = ServerFixture.Start();

        public void Dispose() => Host.Reset();

        /// <summary>
        /// Folder 0 means a top-level item with an empty folder name. A non-null url makes the item
        /// ExternalUrl content, otherwise Normal. For example, Item(7, 32) is a Normal item named
        /// "I7" in folder "F32".
        /// </summary>
        static CustomCategories Item(int id, int folder = 0, string url = null, string icon = "", string folderIcon = "") => new CustomCategories
        {
            customCategoryItemId = id, Name = "I" + id, SortOrder = id, folderId = folder, folderName = folder == 0 ? "" : "F" + folder, folderIconUrlOriginal = folderIcon,
            IconUrl = icon, ContentType = url == null ? "Normal" : "ExternalUrl", ContentUrl = url ?? "", ParticipantGroups = "", Description = "", Address = "", City = ""
        };

        /// <summary>Stores just these items (fresh, so the list does not fetch) and pinned folders.</summary>
        static void Store(IEnumerable<CustomCategories> items, params int[] pinned)
        {
            var db = SQLClient.getInstance();
            // Deleting the event first clears earlier items and pinned folders, so the saved lists
            // are all that remain.
            db.deleteEvent(501);
            db.SaveCustomCategories(items.ToList(), 501);
            db.SavePinnedFolder(pinned.Select(p => new PinnedFolder { Id = p }).ToList(), 501);
            // Stamping the update time as now, in UTC, is what marks the stored items as fresh.
            db.UpdateCustomCategoryDatetime(501, DateTime.Now.ToUniversalTime());
        }

        /// <summary>
        /// Each extra is split at its first '=' only, so a value that holds '=' stays whole, as the
        /// pdf viewer link with its url parameter does.
        /// </summary>
        static void Open(string activity, params string[] extras) =>
            Host.Start(activity, extras.Select(e => e.Split('=', 2)).ToDictionary(p => p[0], p => p[1]));

        [Fact]
        public void ItemsGroupIntoFoldersWithoutPinnedOnesNumberedAmongTopLevelItemsWithFolderIcons()
        {
            // Five items go into folder 31, and the third of them has no icon.
            var icons = new[] { "https://img.example/a", "https://img.example/b", "", "https://img.example/c", "https://img.example/d" };
            // The result is item 1 at top level, items 2 to 6 in folder 31 with a folder icon,
            // item 7 in folder 32, item 8 at top level and item 9 in folder 33. The trailing 32
            // pins folder 32.
            Store(new[] { Item(1) }.Concat(icons.Select((icon, i) => Item(2 + i, 31, icon: icon, folderIcon: "https://img.example/f31")))
                .Concat(new[] { Item(7, 32), Item(8), Item(9, 33) }), 32);
            Open("InformationListingActivity");
            // Only the top-level I1 and I8 appear as items. F32 is missing from the folders
            // because it is pinned.
            Assert.Equal(new[] { "I1", "I8" }, Texts("textView_information_title"));
            Assert.Equal(new[] { "F31", "F33" }, Texts("textView_information_folder_title"));
            Assert.Equal("https://img.example/f31", Image("folderImage"));
            // Exactly one row shows the text glyph instead of a folder image. That is F33, since
            // F31 has its own folder icon.
            Assert.Equal(new[] { "\uF07C" }, Texts("imgTxtFolderImage"));
            // F31 previews its first two items' icons as images and shows a glyph for the third,
            // which has no icon. The fourth slot shows "+2" for the two items left over (5 shown
            // minus 3) and no image.
            Assert.Equal(new[] { "https://img.example/a", "https://img.example/b" }, new[] { "imageViewOne", "imageViewTwo" }.Select(Image));
            Assert.Equal(new[] { "\uF05A" }, Texts("txtImgThree"));
            Assert.Equal(new[] { "+2" }, Texts("textViewFourItems"));
            Assert.Empty(Host.FindVisible("imageViewFour"));
            // F33's only item has no icon, so its first preview slot falls back to the glyph.
            Assert.Equal(new[] { "\uF05A" }, Texts("txtImgOne"));

            // Row 1 is I8, so IndexId "2" is its 1-based position among top-level items.
            // "MainNormal" joins the top-level marker with the content type.
            Do("tap informationItemRow 1");
            Assert.Equal(new[] { "8", "2", "MainNormal" }, new[] { "subId", "IndexId", "ActivityType" }.Select(Host.Current.Intent.GetStringExtra));
        }

        [Fact]
        public void MoreThanFourFoldersAreCutOnlyBesideTopLevelItemsAndNothingShowsThePlaceholder()
        {
            // Five folders of one item each, and no top-level items.
            Store(Enumerable.Range(41, 5).Select(f => Item(f, f)));
            Open("InformationListingActivity");
            // With no top-level items, all five folders show and both the top-level section and
            // Show all stay hidden.
            Assert.Equal(5, Texts("textView_information_folder_title").Count);
            Assert.Empty(Host.FindVisible("rootTopLevelInfo"));
            Assert.Empty(Host.FindVisible("txtShowAll"));

            Host.Reset();
            // Four folders plus one top-level item: all four folders fit, so no folder count
            // caption appears.
            Store(Enumerable.Range(41, 4).Select(f => Item(f, f)).Append(Item(50)));
            Open("InformationListingActivity");
            Assert.Equal(4, Texts("textView_information_folder_title").Count);
            Assert.Equal(new[] { "I50" }, Texts("textView_information_title"));
            Assert.Empty(Host.FindVisible("txtShowingFolders"));

            Host.Reset();
            // An empty store while offline gives the placeholder text, no folder layout and
            // exactly one network toast.
            Store(new CustomCategories[0]);
            Host.Online = false;
            Open("InformationListingActivity");
            Assert.Equal("There is no information to show yet.", Text("txtInformationPlaceholder"));
            Assert.Empty(Host.FindVisible("rootFolderMainLayout"));
            Assert.Equal(new[] { "Please check your network connection." }, Host.Toasts);
        }

        [Fact]
        public void LinksOpenAsWebPagesPdfPreviewsOrInOtherApps()
        {
            // The pdf link points at the server's viewer, whose url parameter holds the file's own
            // address.
            var pdf = server.BaseUrl + "viewer?url=" + server.BaseUrl + "files/sample.pdf";
            Store(new[] { Item(901, url: "https://www.example.org/a"), Item(902, url: "www.example.org/b"), Item(903, url: pdf), Item(904, url: "ftp://files.example.org/x") });
            // The cached preview is named after the item id, so deleting 903.Webp makes the
            // preview render again.
            System.IO.File.Delete(System.IO.Path.Combine(Android.App.Application.Context.CacheDir.Path, "903.Webp"));
            Open("InformationListingActivity");
            Do("tap informationItemRow 0");
            Assert.Equal("https://www.example.org/a", ((Android.Webkit.WebView)Host.FindVisible("InformationWebView").Single()).Url);
            Do("back");
            Do("tap informationItemRow 1");
            // A link without a scheme leaves the WebView with no Url loaded.
            Assert.Null(((Android.Webkit.WebView)Host.FindVisible("InformationWebView").Single()).Url);
            Do("back");
            Do("tap informationItemRow 2");
            Assert.Single(Host.FindVisible("txtShareIcon"));
            // The preview renders asynchronously, so WaitFor polls until the image source points
            // at the cached file.
            Assert.True(Host.WaitFor(() => Image("pdfImage").EndsWith("903.Webp")));
            Do("tap pdfImageLayout");
            // The chooser's inner intent views the file address taken from the url parameter, not
            // the viewer link itself.
            Assert.StartsWith("android.intent.action.VIEW data=" + server.BaseUrl + "files/sample.pdf type=", Host.HandedIntents.Last().GetExtra(Android.Content.Intent.ExtraIntent).ToString());
            Do("back");
            // No app on the device handles the ftp link, so only a toast appears and the listing
            // stays current.
            Assert.Contains("toast: \"Illegal URL: no app on this device opens this link.\"", Do("tap informationItemRow 3"));
            Assert.IsType<InformationListingActivity>(Host.Current);
        }

        [Fact]
        public void SharingUnwrapsTheUrlParameter()
        {
            var pdf = server.BaseUrl + "viewer?url=" + server.BaseUrl + "files/sample.pdf";
            // Item 911 wraps a percent-encoded target in its url parameter, 912 has no url
            // parameter, and 913 is the pdf viewer link.
            Store(new[] { Item(911, url: "https://www.example.com/out?src=app&url=https%3A%2F%2Fwww.example.org%2Fx%3Fa%3D1"), Item(912, url: "https://www.example.org/plain?x=1"), Item(913, url: pdf) });
            // Shared reads the text extra of the intent wrapped inside the last chooser handed
            // out.
            string Shared() => ((Android.Content.Intent)Host.HandedIntents.Last().GetExtra(Android.Content.Intent.ExtraIntent)).GetStringExtra(Android.Content.Intent.ExtraText);
            Open("InformationDetailsSingleActivity", "subId=911");
            Do("tap txtGlobeIcon");
            // The url parameter is decoded: %3A, %2F, %3F and %3D become ':', '/', '?' and '='.
            Assert.Equal("https://www.example.org/x?a=1", Shared());
            Open("InformationDetailsSingleActivity", "subId=912");
            Do("tap txtGlobeIcon");
            Assert.Equal("https://www.example.org/plain?x=1", Shared());
            Open("InformationDetailsSingleActivity", "subId=913", "ExternalUrl=" + pdf);
            Do("tap txtShareIcon");
            // Entry 0 of the share dialog is Share.
            Do("item 0");
            Assert.Equal(server.BaseUrl + "files/sample.pdf", Shared());
        }

        /// <summary>
        /// The cases cover an international number whose spaces are dropped in the tel link, and an
        /// email whose trailing period stays outside the link. Short number runs such as "8 to 18"
        /// and "12-34" are left alone while a number with a bracketed area code is linked. Text
        /// already inside a link or an attribute stays unchanged.
        /// </summary>
        [Theory]
        [InlineData("Call +358 40 123 4567 today", "Call <a href=\"tel:+358401234567\">+358 40 123 4567</a> today")]
        [InlineData("Mail info@nordic-tech.example.org.", "Mail <a href=\"mailto:info@nordic-tech.example.org\">info@nordic-tech.example.org</a>.")]
        [InlineData("Open 8 to 18, room 12-34<br>(040) 555-0199", "Open 8 to 18, room 12-34<br><a href=\"tel:0405550199\">(040) 555-0199</a>")]
        [InlineData("<a href=\"mailto:a@b.example\">a@b.example</a> <img src=\"x5551234567.png\">", "<a href=\"mailto:a@b.example\">a@b.example</a> <img src=\"x5551234567.png\">")]
        public void MarkPhoneAndEmailsLinksNumbersAndAddressesInTheText(string html, string marked)
        {
            Assert.Equal(marked, Utils.MarkPhoneAndEmails(html));
        }

        [Fact]
        public void PagerPagesTheTopLevelItemsOrTheFoldersItemsByActivityType()
        {
            var seed = server.Seed;
            // The store is cleared and then filled by the API calls, so the pager works on the
            // seed's items instead of hand-built ones.
            SQLClient.getInstance().deleteEvent(501);
            APIClient.getInstance().GetCurrentInstanceInformation(seed.AuthToken, seed.EventCode, "").Wait();
            APIClient.getInstance().GetParticipantInfo(server.Seed.AuthToken, 501).Wait();
            APIClient.getInstance().GetCustomCategories(server.Seed.AuthToken, 501).Wait();
            // ActivityType MainExternalUrl pages over the top-level items. IndexId 3 opens on the
            // last of three pages, and page 0 is the first top-level item.
            Open("InformationDetailsSlideActivity", "subId=203", "IndexId=3", "ActivityType=MainExternalUrl");
            Assert.Contains("pager ViewPager page 3 of 3", Do("screen"));
            Do("page pager 0");
            Assert.Equal("Venue and contact", Text("InformationHeaderTitle"));
            // A Folder activity type pages over the folder's items only: two pages here.
            Open("InformationDetailsSlideActivity", "subId=11", "IndexId=1", "ActivityType=FolderNormal");
            Assert.Contains("pager ViewPager page 1 of 2", Do("screen"));
            Assert.Equal("Keynote speakers", Text("InformationHeaderTitle"));
            Open("InformationDetailsSlideActivity", "subId=13", "IndexId=2", "ActivityType=FolderExternalUrl");
            Assert.Contains("pager ViewPager page 2 of 2", Do("screen"));
            // On an ExternalUrl page the title shows in ProgramImgTitle, while a Normal sibling
            // shows InformationHeaderTitle.
            Assert.Equal("Getting there", Text("ProgramImgTitle"));
            Do("page pager 0");
            Assert.Equal("Wi-Fi and charging", Text("InformationHeaderTitle"));
        }
    }
}
