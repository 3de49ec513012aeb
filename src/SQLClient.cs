/*
 * Stores an event app's data in one SQLite database file on the device, behind a single shared
 * instance. Reads filter by event id and mostly return lists. Sessions can also be narrowed to the
 * participant's groups by a filter that runs in memory. Saves replace every row an event has in
 * one table inside a transaction, and deleteEvent clears an event from all of them at once. Every
 * public member locks the same connection, and some call others while already holding that lock,
 * which works because a C# lock can be taken again on the same thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using EventApp.Models;
using System.IO;
using EventApp.Core.Model;

namespace EventApp
{
    public partial class SQLClient
    {        
        /// <summary>
        /// Created on the first getInstance call, then reused for the life of the process.
        /// </summary>
        static SQLClient instance;
        /// <summary>
        /// Guards creation of the instance; all later work locks the connection instead.
        /// </summary>
        static readonly object instanceLock = new object();

        /// <summary>
        /// The one connection every member shares and locks on.
        /// </summary>
        readonly SQLiteConnection conn;

        /// <summary>
        /// Returns the one shared client and builds it on first use; the lock stops two threads
        /// racing to open the database twice.
        /// </summary>
        public static SQLClient getInstance()
        {
            lock (instanceLock)
            {
                if (instance == null)
                {
                    instance = new SQLClient();
                }
                return instance;
            }
        }

        private SQLClient()
        {
            // The database file sits in the app's private files folder, so it stays between
            // launches.
            conn = new SQLiteConnection(Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "EventApp.db3"));
            // Each CreateTable call creates its table when missing, so all tables exist before any
            // query runs.
            conn.CreateTable<Programs>();
            conn.CreateTable<ProgramTrack>();
            conn.CreateTable<ProgramTags>();
            conn.CreateTable<ApplicationInstanceTags>();
            conn.CreateTable<ProgramCustomCategories>();
            conn.CreateTable<ProgramMedia>();
            conn.CreateTable<CustomCategories>();
            conn.CreateTable<CustomCategoryMedias>();
            conn.CreateTable<LinkedPrograms>();
            conn.CreateTable<PinnedFolder>();
            conn.CreateTable<Dialogue>();
            conn.CreateTable<Utility>();
            conn.CreateTable<ParticipantInfo>();
            conn.CreateTable<Participants>();
            conn.CreateTable<MenuEvents>();
            conn.CreateTable<MyInformation>();
            conn.CreateTable<LiveStreaming>();
            conn.CreateTable<Brand>();
            conn.CreateTable<MyTicket>();
        }

        /// <summary>
        /// Sessions of the event whose Track is the empty string; rows with a null Track do not
        /// match.
        /// </summary>
        public List<Programs> GetProgramsWithoutTrack(int eventId)
        {
            lock (conn)
            {
                return conn.Table<Programs>().Where(c => c.eventId == eventId && c.Track == "").OrderBy(c => c.dateTime).OrderBy(c => c.Title).ToList();
            }
        }
        public List<Programs> GetProgramsOnlyTrack(string track, int eventId)
        {
            lock (conn)
            {
                // The final OrderBy takes a comparer, so it sorts in memory and sets Track as the
                // leading key; every row already has the same track, and that sort is stable, so
                // the earlier order is kept.
                return conn.Table<Programs>().Where(c => c.Track == track && c.eventId == eventId).OrderBy(c => c.dateTime).OrderBy(c => c.Title).OrderBy(c => c.Track, StringComparer.OrdinalIgnoreCase).ToList();

            }
        }
        /// <summary>
        /// Returns the first stored session with this programItemId in any event, or null when none
        /// exists.
        /// </summary>
        public Programs GetItemFromProgramList(int programId)
        {
            lock (conn)
            {
                var m = conn.Table<Programs>().Where(x => x.programItemId == programId).OrderBy(x => x.StartDate).OrderBy(c => c.Track, StringComparer.OrdinalIgnoreCase).ToList();

                // An empty result gives null, so callers must check before use.
                return m.Count > 0 ? m[0] : null;
            }
        }
        public List<ProgramCustomCategories> GetProgramCustomCategories()
        {
            lock (conn)
            {
                // Rows of all events, not filtered by event.
                return conn.Table<ProgramCustomCategories>().ToList();
            }
        }
        public List<ProgramCustomCategories> GetProgramCustomCategories(int programId , int eventId)
        {
            lock (conn)
            {
                return conn.Table<ProgramCustomCategories>().Where(x => x.programId == programId && x.eventId == eventId).ToList();

            }
        }
        public ProgramCustomCategories GetProgramCustomCategory(int programId, int customCategoryId, int eventId)
        {
            lock (conn)
            {
                return conn.Table<ProgramCustomCategories>().Where(x => x.programId == programId && x.eventId== eventId && x.CustomCategoryId == customCategoryId).FirstOrDefault();

            }
        }
        /// <summary>
        /// Reads ProgramTags with the same query as GetProgramTag; the first link between the
        /// session and tag, or null.
        /// </summary>
        public ProgramTags GetApplicationInstanceTags(int programId, int tagId)
        {
            lock (conn)
            {
                return conn.Table<ProgramTags>().Where(x => x.tagId == tagId && x.programId == programId).FirstOrDefault();

            }
        }
        public ProgramTags GetProgramTag(int programId, int tagId)
        {
            lock (conn)
            {
                return conn.Table<ProgramTags>().Where(x => x.tagId == tagId && x.programId == programId).FirstOrDefault();

            }
        }
        public List<ProgramTags> GetMyProgramTagsList(int programId)
        {
            lock (conn)
            {
                return conn.Table<ProgramTags>().Where(x => x.programId == programId).ToList();

            }
        }
        public List<ProgramCustomCategories> GetProgramCustomCategoryItem(int customCategoryId,int eventId)
        {
            lock (conn)
            {
                return conn.Table<ProgramCustomCategories>().Where(x => x.CustomCategoryId == customCategoryId && x.eventId == eventId).ToList();

            }
        }
        /// <summary>
        /// Sessions of the event that share at least one group with the participant. The result is
        /// sorted by time, then track, then title, ignoring case for the last two.
        /// </summary>
        public List<Programs> GetProgramListWithParticipantGroups(int eventId, string ParticipantGroups)
        {
            lock (conn)
            {
                List<Programs> filteredProgramItems = new List<Programs>();

                try
                {
                    // eventId is an int, so joining it into the SQL text can add only a number.
                    var programItems = conn.Query<Programs>("SELECT * FROM Programs where eventId=" + eventId + " order by dateTime,Track COLLATE NOCASE asc,Title COLLATE NOCASE asc;");

                    // A null group string is treated as no groups.
                    List<string> groups = ParticipantGroups != null ? ParticipantGroups.Split(',').ToList() : new List<string>();

                    // The empty entry makes open sessions always match. A program whose
                    // ParticipantGroups is "" splits to one empty entry. For example, groups "A,B"
                    // become A, B and "", so programs "B,C" and "" pass but "C" does not.
                    if (!groups.Contains(""))
                    {
                        groups.Add("");
                    }

                    // A session passes when the two lists share any entry.
                    filteredProgramItems = programItems.Where(x => { var a = x.ParticipantGroups.Split(",").ToList().Intersect(groups); return a != null ? a.Any() : false; }).ToList();

                }
                catch (Exception ex)
                {

                }

                return filteredProgramItems;
            }
        }

        /// <summary>
        /// Sessions of the event tagged with any of the given tag ids, kept only when they also
        /// share a participant group, as in GetProgramListWithParticipantGroups.
        /// </summary>
        public List<Programs> GetMyProgramByTagsListWithParticipantGroups(int eventId, string tags, string participantGroups)
        {
            lock (conn)
            {
                // Quotes and spaces are stripped and only entries that parse as integers are kept,
                // so the IN list holds nothing but numbers. For example, "'3', x,'7'" becomes "3,7".
                var tagIds = string.Join(",", (tags ?? "").Split(',').Select(t => t.Trim().Trim('\'')).Where(t => int.TryParse(t, out _)));

                // DISTINCT stops a session tagged with several of the ids from appearing once per
                // tag. The tag table's ApplicationInstanceId holds the event id here.
                var programItems = conn.Query<Programs>("SELECT distinct Programs.* FROM ProgramTags " +
                    "join ApplicationInstanceTags on ApplicationInstanceTags.Id = ProgramTags.TagId " +
                    "join Programs on ProgramTags.ProgramId = Programs.Id " +
                    "where ApplicationInstanceTags.Id in (" + tagIds + ") and ApplicationInstanceId = " + eventId + " ORDER BY  Programs.dateTime,Track COLLATE NOCASE asc,Title COLLATE NOCASE asc;");

                List<Programs> filteredProgramItems = new List<Programs>();

                if (programItems != null && programItems.Any())
                {
                    // Same group rule as GetProgramListWithParticipantGroups, with the empty entry
                    // added. This path has no try/catch, so exceptions reach the caller.
                    List<string> groups = participantGroups != null ? participantGroups.Split(',').ToList() : new List<string>();

                    if (!groups.Contains(""))
                    {
                        groups.Add("");
                    }

                    filteredProgramItems = programItems.Where(x => { var a = x.ParticipantGroups.Split(",").ToList().Intersect(groups); return a != null ? a.Any() : false; }).ToList();

                }

                return filteredProgramItems;
            }
        }
        public int SaveProgramMedia(ProgramMedia programMedia)
        {
            lock (conn)
            {
                // Adds one media row and returns the count that sqlite-net reports as inserted.
                return conn.Insert(programMedia);
            }
        }
        /// <summary>
        /// Finds the stored row with the same ProgramMediaId and copies the given fields onto it.
        /// evenId is not copied, so the row keeps its event. Returns the number of rows updated, or
        /// 0 when no row has that id.
        /// </summary>
        public int UpdateProgramMedia(ProgramMedia p)
        {
            lock (conn)
            {
                var mediaItm = conn.Table<ProgramMedia>().Where(v => v.ProgramMediaId == p.ProgramMediaId).ToList();

                if (mediaItm != null && mediaItm.Count > 0)
                {
                    var md = mediaItm[0];

                    md.ProgramId = p.ProgramId;
                    md.IsImage = p.IsImage;
                    md.IsVideo = p.IsVideo;            
                    md.ProgramMediaId = p.ProgramMediaId;
                    md.Url = p.Url;
                    md.ThumbUrl = p.ThumbUrl;
                    md.Title = p.Title;
                    md.Type = p.Type;

                    // Update writes the row back by its primary key.
                    return conn.Update(md);
                }

            }

            return 0;
        }
        public List<ProgramMedia> GetProgramMedia(int programId, int eventId)
        {
            lock (conn)
            {
                // The media table names its event column evenId, so that spelling is needed in
                // every query on it.
                return conn.Table<ProgramMedia>().Where(x => x.ProgramId == programId && x.evenId == eventId).ToList();

            }
        }
        public ProgramMedia GetProgramMedia(int programId, int programMediaId, int eventId)
        {
            lock (conn)
            {
                return conn.Table<ProgramMedia>().Where(x => x.ProgramId == programId && x.ProgramMediaId == programMediaId && x.evenId == eventId).FirstOrDefault();

            }
        }

        public ParticipantInfo GetParticipantInformation()
        {
            lock (conn)
            {
                // Callers read ParticipantGroups straight away, so a blank participant (id 0, no
                // groups) stands in until one is stored.
                return conn.Table<ParticipantInfo>().FirstOrDefault() ?? new ParticipantInfo { ParticipantGroups = "" };
            }
        }
        /// <summary>
        /// Replaces the participant, so at most one row is left after each save.
        /// </summary>
        public int SaveParticipantInformation(ParticipantInfo participantInfo)
        {
            lock (conn)
            {
                // Only the signed-in participant is kept.
                conn.DeleteAll<ParticipantInfo>();
                return conn.Insert(participantInfo);
            }
        }
        public List<Utility> GetUtility(int eventId)
        {
            lock (conn)
            {
                return conn.Table<Utility>().Where(x => x.eventId == eventId).ToList();
            }
        }
        public int UpdateProgramDatetime(int eventId, DateTime time)
        {
            // Each Update…Datetime method changes one time column in the event's Utility row
            // through SetUtilityDatetime.
            return SetUtilityDatetime(eventId, x => x.ProgramDatetime = time);
        }
        public int UpdateCustomCategoryDatetime(int eventId, DateTime time)
        {
            return SetUtilityDatetime(eventId, x => x.customCategoryDatetime = time);
        }
        public int UpdateMyInformationDatetime(int eventId, DateTime time)
        {
            return SetUtilityDatetime(eventId, x => x.MyInformationDateTime = time);
        }
        public int UpdateMyTicketDatetime(int eventId, DateTime time)
        {
            return SetUtilityDatetime(eventId, x => x.MyTicketDatetime = time);
        }
        /// <summary>
        /// Loads the event's Utility row, runs the setter on it and writes the row back. The setter
        /// changes one column, so the row's other times are kept.
        /// </summary>
        int SetUtilityDatetime(int eventId, Action<Utility> setTime)
        {
            lock (conn)
            {
                // Unlike UpdateDialogueDatetime, this creates the event's Utility row when missing.
                var utility = conn.Table<Utility>().Where(x => x.eventId == eventId).FirstOrDefault() ?? new Utility { eventId = eventId };
                setTime(utility);
                // InsertOrReplace writes by primary key, adding the row when it was newly built.
                return conn.InsertOrReplace(utility);
            }
        }
        public List<Programs> GetMyProgramList(int eventId)
        {
            lock (conn)
            {
                // eventId is bound as a parameter. Any non-zero MyProgram counts as a favourite.
                return conn.Query<Programs>("SELECT * FROM Programs WHERE eventId = ? AND MyProgram <> 0 ORDER BY dateTime, Track COLLATE NOCASE, Title COLLATE NOCASE;", eventId);
            }
        }
        public List<Programs> GetMyProgramListbyParticipantGroup(int eventId, string participantGroups)
        {
            lock (conn)
            {
                // Reuses the group filter, then keeps favourites. Taking conn again inside this
                // lock works because Monitor locks are reentrant.
                return GetProgramListWithParticipantGroups(eventId, participantGroups).Where(x => x.MyProgram != 0).ToList();
            }
        }
        /// <summary>
        /// Sets the favourite flag of a session: 1 adds it to the participant's own sessions, 0
        /// removes it. Returns the number of sessions changed.
        /// </summary>
        public int SetMyProgram(int programId, int myProgram, int eventId)
        {
            lock (conn)
            {
                // Matched by programItemId and event. A later SavePrograms keeps the flag, because
                // it carries favourites over by Id.
                return conn.Execute("UPDATE Programs SET MyProgram = ? WHERE programItemId = ? AND eventId = ?;", myProgram, programId, eventId);
            }
        }
        public MenuEvents GetItemFromMenuEventList(int eventId)
        {
            lock (conn)
            {
                return conn.Table<MenuEvents>().Where(x => x.eventId == eventId).FirstOrDefault();
            }
        }
        public List<ApplicationInstanceTags> GetAllTagsForEvent(int eventId)
        {
            lock (conn)
            {
                // The tag table uses ApplicationInstanceId as its event column, and tags come
                // sorted by name ignoring case.
                return conn.Query<ApplicationInstanceTags>("SELECT * FROM ApplicationInstanceTags WHERE ApplicationInstanceId = ? ORDER BY TagName COLLATE NOCASE;", eventId);
            }
        }
        public List<ProgramTrack> GetProgramTracksForEvent(int eventId)
        {
            lock (conn)
            {
                return conn.Query<ProgramTrack>("SELECT * FROM ProgramTrack WHERE eventId = ? ORDER BY Track COLLATE NOCASE;", eventId);
            }
        }
        public List<PinnedFolder> GetAllPinnedFolders()
        {
            lock (conn)
            {
                return conn.Table<PinnedFolder>().ToList();
            }
        }
        public List<Participants> GetParticipants(int eventId, bool orderByLastName)
        {
            lock (conn)
            {
                // The ORDER BY text is one of two fixed strings, so only eventId is passed as a
                // parameter. For example, true sorts Smith, Ann before Taylor, Bob.
                var order = orderByLastName ? "LastName COLLATE NOCASE, FirstName COLLATE NOCASE" : "FirstName COLLATE NOCASE, LastName COLLATE NOCASE";
                return conn.Query<Participants>("SELECT * FROM Participants WHERE eventId = ? ORDER BY " + order + ";", eventId);
            }
        }
        public Participants GetItemFromParticipantList(int participantId, int eventId)
        {
            lock (conn)
            {
                return conn.Table<Participants>().Where(x => x.ParticipantId == participantId && x.eventId == eventId).FirstOrDefault();
            }
        }
        public List<MyInformation> GetMyInformation(int participantId)
        {
            lock (conn)
            {
                return conn.Table<MyInformation>().Where(x => x.participantId == participantId).ToList();
            }
        }
        public MyTicket GetMyTicket(int eventId)
        {
            lock (conn)
            {
                return conn.Table<MyTicket>().Where(x => x.EventId == eventId).FirstOrDefault();
            }
        }
        public int SaveMyTicket(MyTicket myTicket, int eventId)
        {
            lock (conn)
            {
                // The ticket takes the given event before saving, so it is found later by
                // GetMyTicket(eventId).
                myTicket.EventId = eventId;
                // Replaces any stored ticket with the same primary key.
                return conn.InsertOrReplace(myTicket);
            }
        }
        public LiveStreaming GetLiveStreamingInfoForEvent(int eventId)
        {
            lock (conn)
            {
                return conn.Table<LiveStreaming>().Where(x => x.eventId == eventId).FirstOrDefault();
            }
        }
        /// <summary>
        /// Removes everything stored for the event. The signed-in participant stays.
        /// </summary>
        public void deleteEvent(int eventId)
        {
            lock (conn)
            {
                // The transaction makes the deletes all-or-nothing: a failure part way leaves the
                // event's rows in place.
                conn.RunInTransaction(() =>
                {
                    // All these tables name their event column eventId; ParticipantInfo is left
                    // out, so the participant stays.
                    foreach (var table in new[] { "Programs", "ProgramTrack", "ProgramTags", "ProgramCustomCategories", "CustomCategories", "CustomCategoryMedias",
                        "LinkedPrograms", "PinnedFolder", "Dialogue", "Utility", "Participants", "MenuEvents", "MyInformation", "LiveStreaming", "Brand" })
                    {
                        conn.Execute("DELETE FROM " + table + " WHERE eventId = ?;", eventId);
                    }
                    // These three tables name the event column differently, so each gets its own
                    // statement.
                    conn.Execute("DELETE FROM ProgramMedia WHERE evenId = ?;", eventId);
                    conn.Execute("DELETE FROM ApplicationInstanceTags WHERE ApplicationInstanceId = ?;", eventId);
                    conn.Execute("DELETE FROM MyTicket WHERE EventId = ?;", eventId);
                });
            }
        }
        public int DeleteParticipantInformation()
        {
            lock (conn)
            {
                return conn.DeleteAll<ParticipantInfo>();
            }
        }
        public int deleteAllBrand()
        {
            lock (conn)
            {
                // Removes brand rows of every event, not only one.
                return conn.DeleteAll<Brand>();
            }
        }
        public int UpdateBrandDatetime(DateTime time)
        {
            lock (conn)
            {
                // Sets the time on every stored brand row; with none stored nothing changes.
                return conn.Execute("UPDATE Brand SET BrandDatetime = ?;", time);
            }
        }

        // Each save below replaces all rows of one event with the given items.
        public void SavePrograms(List<Programs> items, int eventId)
        {
            lock (conn)
            {
                // The favourite flag is local state, so stored favourites carry over to the new rows.
                var myPrograms = conn.Table<Programs>().Where(x => x.eventId == eventId && x.MyProgram != 0).ToList().Select(x => x.Id).ToList();
                // ReplaceEventRows takes the lock again, which is allowed on the same thread.
                ReplaceEventRows(items, eventId, "eventId", x =>
                {
                    x.eventId = eventId;
                    // Items without their own Id take programItemId as the key. For example, a new
                    // item with Id 0 and programItemId 12 becomes Id 12, and if stored row 12 was
                    // a favourite, MyProgram is set to 1.
                    if (x.Id == 0)
                    {
                        x.Id = x.programItemId;
                    }
                    if (myPrograms.Contains(x.Id))
                    {
                        x.MyProgram = 1;
                    }
                });
            }
        }
        public void SaveProgramTrack(List<ProgramTrack> items, int eventId)
        {
            // The wrappers below differ only in table type and event column name; each sets the
            // event on every item.
            ReplaceEventRows(items, eventId, "eventId", x => x.eventId = eventId);
        }
        public void SaveProgramTags(List<ProgramTags> items, int eventId)
        {
            ReplaceEventRows(items, eventId, "eventId", x => x.eventId = eventId);
        }
        public void SaveApplicationInstanceTags(List<ApplicationInstanceTags> items, int eventId)
        {
            // Tags record their event in ApplicationInstanceId, so that column is both cleared and
            // set.
            ReplaceEventRows(items, eventId, "ApplicationInstanceId", x => x.ApplicationInstanceId = eventId);
        }
        public void SaveProgramCustomCategories(List<ProgramCustomCategories> items, int eventId)
        {
            ReplaceEventRows(items, eventId, "eventId", x => x.eventId = eventId);
        }
        public void SaveProgramMedia(List<ProgramMedia> items, int eventId)
        {
            // Media uses the evenId column, matching the queries above.
            ReplaceEventRows(items, eventId, "evenId", x => x.evenId = eventId);
        }
        public void SaveCustomCategories(List<CustomCategories> items, int eventId)
        {
            ReplaceEventRows(items, eventId, "eventId", x => x.eventId = eventId);
        }
        public void SaveCustomCategoryMedias(List<CustomCategoryMedias> items, int eventId)
        {
            ReplaceEventRows(items, eventId, "eventId", x => x.eventId = eventId);
        }
        public void SaveLinkedPrograms(List<LinkedPrograms> items, int eventId)
        {
            ReplaceEventRows(items, eventId, "eventId", x => x.eventId = eventId);
        }
        public void SavePinnedFolder(List<PinnedFolder> items, int eventId)
        {
            ReplaceEventRows(items, eventId, "eventId", x => x.eventId = eventId);
        }
        public void SaveParticipants(List<Participants> items, int eventId)
        {
            ReplaceEventRows(items, eventId, "eventId", x => x.eventId = eventId);
        }
        public void SaveMyInformation(List<MyInformation> items, int eventId)
        {
            ReplaceEventRows(items, eventId, "eventId", x => x.eventId = eventId);
        }
        public void SaveLiveStreaming(List<LiveStreaming> items, int eventId)
        {
            ReplaceEventRows(items, eventId, "eventId", x => x.eventId = eventId);
        }
        public void SaveMenuEvents(List<MenuEvents> items, int eventId)
        {
            ReplaceEventRows(items, eventId, "eventId", x => x.eventId = eventId);
        }
        /// <summary>
        /// Deletes the event's rows from T's table, stamps each item with the event and inserts
        /// them all in one transaction. Either the full replacement is stored or, on failure, the
        /// old rows stay. A null list only clears the event. The items passed in are changed in
        /// place by setEvent.
        /// </summary>
        void ReplaceEventRows<T>(List<T> items, int eventId, string eventColumn, Action<T> setEvent)
        {
            lock (conn)
            {
                conn.RunInTransaction(() =>
                {
                    // The table name comes from sqlite-net's mapping for T and the column name
                    // from the callers' fixed strings, so only eventId is bound.
                    conn.Execute("DELETE FROM " + conn.GetMapping<T>().TableName + " WHERE " + eventColumn + " = ?;", eventId);
                    if (items != null)
                    {
                        // The event is set before inserting, so the new rows fall under the delete
                        // in the next save.
                        items.ForEach(setEvent);
                        // Rows with a key replace a stored row with the same key.
                        conn.InsertAll(items, "OR REPLACE", false);
                    }
                });
            }
        }
    }
}
