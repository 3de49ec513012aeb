/*
 * Exercises SQLClient's filtering, ordering and update rules directly on the device database,
 * without the server. Db makes sure the test device exists before it takes the shared client.
 * Session and Item build rows whose ids are the event id times 100 plus a small number, and the
 * Ids overloads subtract that base so that assertions compare the small numbers. Each test saves
 * its rows under its own event id and reads them back through the queries under test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EventApp.Models;
using Xunit;

namespace EventApp.Tests
{
    /// <summary>
    /// The data rules, on the shared database. Every test uses its own event id (and ids derived
    /// from it), since all tests share one database.
    /// </summary>
    public class SQLClientTests
    {
        /// <summary>
        /// These tests do not go through ServerFixture, so the device is set up here before the
        /// client is taken.
        /// </summary>
        static SQLClient Db()
        {
            TestHost.EnsureDevice();
            return SQLClient.getInstance();
        }

        /// <summary>
        /// For example, event 9101 with n 3 gives id 910103, dated three hours into 1 January 2030.
        /// </summary>
        static Programs Session(int eventId, int n, string groups, string title = "S") =>
            new Programs { programItemId = eventId * 100 + n, Title = title + n, Track = "", ParticipantGroups = groups, dateTime = new DateTime(2030, 1, 1).AddHours(n) };

        static CustomCategories Item(int eventId, int n, string groups, int folderId = 0, string folderName = "", int sortOrder = 0, string name = null) =>
            new CustomCategories { customCategoryItemId = eventId * 100 + n, Name = name ?? "I" + n, ParticipantGroups = groups, folderId = folderId, folderName = folderName, SortOrder = sortOrder };

        /// <summary>
        /// Session ids are sorted, so those tests ignore query order. Custom category ids keep the
        /// query's order, which the ordering test relies on, and tag-query ids arrive as strings
        /// and are parsed.
        /// </summary>
        static List<int> Ids(IEnumerable<Programs> items, int eventId) => items.Select(x => x.programItemId - eventId * 100).OrderBy(x => x).ToList();
        static List<int> Ids(IEnumerable<CustomCategories> items, int eventId) => items.Select(x => x.customCategoryItemId - eventId * 100).ToList();
        static List<int> Ids(IEnumerable<string> ids, int eventId) => ids.Select(x => int.Parse(x) - eventId * 100).ToList();

        [Fact]
        public void ProgramGroupFilter_ShowsUnrestrictedSessionsAndExactMatchesOnly()
        {
            const int e = 9101;
            var db = Db();
            // Groups probe matching: empty, a trailing comma, an exact B, a leading space, another
            // group and a lowercase b.
            db.SavePrograms(new List<Programs> { Session(e, 1, ""), Session(e, 2, "A,"), Session(e, 3, "B"), Session(e, 4, " B"), Session(e, 5, "C"), Session(e, 6, "b") }, e);

            // For B, sessions 1 and 2 show along with the exact match 3. The spaced and lowercase
            // forms do not match, and a list of groups matches any of them.
            Assert.Equal(new[] { 1, 2, 3 }, Ids(db.GetProgramListWithParticipantGroups(e, "B"), e));
            Assert.Equal(new[] { 1, 2, 3, 5 }, Ids(db.GetProgramListWithParticipantGroups(e, "B,C"), e));
            // A participant without groups sees the unrestricted sessions.
            Assert.Equal(new[] { 1, 2 }, Ids(db.GetProgramListWithParticipantGroups(e, null), e));
        }

        [Fact]
        public void CustomCategoryGroupFilter_ShowsUnrestrictedItemsAndExactMatchesOnly()
        {
            const int e = 9201;
            var db = Db();
            db.SaveCustomCategories(new List<CustomCategories> { Item(e, 1, ""), Item(e, 2, "A,"), Item(e, 3, "B"), Item(e, 4, " B"), Item(e, 5, "C"),
                Item(e, 6, "", 7, "F"), Item(e, 7, "B", 7, "F"), Item(e, 8, " B", 7, "F") }, e);

            // The full list holds items inside and outside folders. The title and without-folder
            // lists hold only unfiled items, and the folder queries, given folder id 7, return
            // only its unrestricted and B items.
            Assert.Equal(new[] { 1, 2, 3, 6, 7 }, Ids(db.GetCustomCategoryListWithParticipantGroups(e, "B"), e).OrderBy(x => x));
            Assert.Equal(new[] { 1, 2, 3 }, Ids(db.GetInformationListTitleWithParticipantGroups(e, "B"), e).OrderBy(x => x));
            Assert.Equal(new[] { 1, 2, 3 }, Ids(db.GetInformationListWithoutFolderWithParticipantGroups(e, "B"), e).OrderBy(x => x));
            Assert.Equal(new[] { 6, 7 }, Ids(db.GetFolderItemFromCustomCategoriesWithParticipantGroups(7, e, "B"), e).OrderBy(x => x));
            Assert.Equal(new[] { 6, 7 }, Ids(db.GetInformationListTitleForFolderWithParticipantGroups(7, e, "B"), e).OrderBy(x => x));
            Assert.Equal(new[] { 6, 7 }, Ids(db.GetInformationListForFolderWithParticipantGroups(7, e, "B"), e).OrderBy(x => x));
            // No groups at all still shows the unrestricted items.
            Assert.Equal(new[] { 1, 2, 6 }, Ids(db.GetCustomCategoryListWithParticipantGroups(e, null), e).OrderBy(x => x));
        }

        [Fact]
        public void TagQuery_TakesQuotedIds_ListsEachSessionOnce_AndAppliesGroups()
        {
            const int e = 9301;
            var db = Db();
            db.SavePrograms(new List<Programs> { Session(e, 1, ""), Session(e, 2, "B"), Session(e, 3, ""), Session(e, 4, "C") }, e);
            db.SaveApplicationInstanceTags(new List<ApplicationInstanceTags> { new ApplicationInstanceTags { Id = e * 10 + 1, TagName = "One" },
                new ApplicationInstanceTags { Id = e * 10 + 2, TagName = "Two" }, new ApplicationInstanceTags { Id = e * 10 + 3, TagName = "Three" } }, e);
            db.SaveProgramTags(new List<ProgramTags> { new ProgramTags { programId = e * 100 + 1, tagId = e * 10 + 1 }, new ProgramTags { programId = e * 100 + 1, tagId = e * 10 + 3 },
                new ProgramTags { programId = e * 100 + 2, tagId = e * 10 + 3 }, new ProgramTags { programId = e * 100 + 3, tagId = e * 10 + 2 },
                new ProgramTags { programId = e * 100 + 4, tagId = e * 10 + 1 } }, e);

            // The form ProgramListingActivity saves: quoted ids, here with a stray entry.
            var found = db.GetMyProgramByTagsListWithParticipantGroups(e, "'" + (e * 10 + 1) + "', x,'" + (e * 10 + 3) + "'", "B");

            // Session 1 carries both requested tags yet appears once. Session 2 matches tag three
            // and group B, session 4 is left out by its group C, and session 3 has only tag two. A
            // string with no quoted id finds nothing, and with no groups only the unrestricted
            // session 1 remains.
            Assert.Equal(new[] { 1, 2 }, Ids(found, e));
            Assert.Empty(db.GetMyProgramByTagsListWithParticipantGroups(e, "x", "B"));
            Assert.Equal(new[] { 1 }, Ids(db.GetMyProgramByTagsListWithParticipantGroups(e, "'" + (e * 10 + 1) + "','" + (e * 10 + 3) + "'", null), e));
        }

        [Fact]
        public void InformationOrder_NamedFoldersFirstThenSortOrderAndName()
        {
            const int e = 9401;
            var db = Db();
            db.SaveCustomCategories(new List<CustomCategories> {
                Item(e, 1, "", sortOrder: 2, name: "b"), Item(e, 2, "", sortOrder: 1, name: "z"), Item(e, 3, "", sortOrder: 1, name: "A"),
                Item(e, 4, "", folderName: "beta"), Item(e, 5, "", folderName: "Alpha", sortOrder: 9), Item(e, 6, "", folderName: null),
                Item(e, 7, "", 3, "F", 2, "a"), Item(e, 8, "", 3, "F", 1, "C"), Item(e, 9, "", 3, "F", 1, "b") }, e);

            // Traced: rows with a folder name come first, the null one (6) ahead of Alpha (5) and
            // beta (4), which are ordered by name and not by their sort orders 9 and 0. Unfiled
            // rows follow by sort order then name: 3 (1, A), 2 (1, z), 1 (2, b).
            Assert.Equal(new[] { 6, 5, 4, 3, 2, 1 }, Ids(db.GetInformationListTitle(e), e));
            Assert.Equal(new[] { 6, 5, 4, 3, 2, 1 }, Ids(db.GetInformationListWithoutFolder(e), e));
            // Inside folder 3, sort order comes first and names compare without case, giving b (9)
            // before C (8), with a (7) last on sort order 2.
            Assert.Equal(new[] { 9, 8, 7 }, Ids(db.GetInformationListTitleForFolder(3, e), e));
        }

        [Fact]
        public void Updates_ReturnZeroAndStoreNothingWhenNothingMatches()
        {
            const int e = 9501;
            var db = Db();

            // Updates aimed at rows that do not exist return 0 rows changed. Reads of missing rows
            // give an empty list or null.
            Assert.Equal(0, db.UpdateDialogue(new Dialogue { NotificationId = e, Title = "T" }, e));
            Assert.Equal(0, db.UpdateProgramMedia(new ProgramMedia { ProgramMediaId = e, ProgramId = 1 }));
            Assert.Equal(0, db.UpdateDialogueDatetime(e, DateTime.UtcNow));
            Assert.Empty(db.GetUtility(e));
            Assert.Null(db.GetProgramMedia(1, e, 0));
        }

        [Fact]
        public void Favourites_FollowSetMyProgram_AndSurviveASave()
        {
            const int e = 9601;
            var db = Db();
            db.SavePrograms(new List<Programs> { Session(e, 1, ""), Session(e, 2, "C") }, e);
            db.SetMyProgram(e * 100 + 1, 1, e);
            db.SetMyProgram(e * 100 + 2, 1, e);
            // Saving the same sessions again keeps both favourites set through SetMyProgram.
            db.SavePrograms(new List<Programs> { Session(e, 1, ""), Session(e, 2, "C") }, e);

            Assert.Equal(new[] { 1, 2 }, Ids(db.GetMyProgramList(e), e));
            // Filtered by group B, only session 1 stays, because session 2 is restricted to group
            // C. Clearing session 1 leaves session 2 alone.
            Assert.Equal(new[] { 1 }, Ids(db.GetMyProgramListbyParticipantGroup(e, "B"), e));
            db.SetMyProgram(e * 100 + 1, 0, e);
            Assert.Equal(new[] { 2 }, Ids(db.GetMyProgramList(e), e));
        }
    }
}
