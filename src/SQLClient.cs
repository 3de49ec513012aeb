using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using EventApp.Models;
using SQLiteNetExtensions.Extensions;

namespace EventApp
{
    public partial class SQLClient
    {        
        public List<Programs> GetProgramsWithoutTrack(int eventId)
        {
            // Every query in this class holds the lock on conn, so reads and writes through this
            // client never overlap on the shared connection.
            lock (conn)
            {
                return conn.Table<Programs>().Where(c => c.eventId == eventId && c.Track == "").OrderBy(c => c.dateTime).OrderBy(c => c.Title).ToList();
            }
        }
        public List<Programs> GetProgramsOnlyTrack(string track, int eventId)
        {
            lock (conn)
            {
                return conn.Table<Programs>().Where(c => c.Track == track && c.eventId == eventId).OrderBy(c => c.dateTime).OrderBy(c => c.Title).OrderBy(c => c.Track, StringComparer.OrdinalIgnoreCase).ToList();

            }
        }
        public Programs GetItemFromProgramList(int programId)
        {
            lock (conn)
            {
                var m = conn.Table<Programs>().Where(x => x.programItemId == programId).OrderBy(x => x.StartDate).OrderBy(c => c.Track, StringComparer.OrdinalIgnoreCase).ToList();

                // Returns the first matching row, or null when no session has this programItemId.
                return m.Count > 0 ? m[0] : null;
            }
        }
        public List<ProgramCustomCategories> GetProgramCustomCategories()
        {
            lock (conn)
            {
                return conn.Table<ProgramCustomCategories>().ToList();
            }
        }
        /// <summary>
        /// Matches on both session and event, so rows for the same programId under another event
        /// are left out.
        /// </summary>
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
        public List<Programs> GetProgramListWithParticipantGroups(int eventId, string ParticipantGroups)
        {
            lock (conn)
            {
                List<Programs> old_programItems = new List<Programs>();

                try
                {
                    // eventId is an int, so it is concatenated straight into the SQL. The database
                    // sorts by time first, then by track and title ignoring case.
                    var programItems = conn.Query<Programs>("SELECT * FROM Programs where eventId=" + eventId + " order by dateTime,Track COLLATE NOCASE asc,Title COLLATE NOCASE asc;");

                    List<string> groups = ParticipantGroups != null ? ParticipantGroups.Split(',').ToList() : null;

                    // An empty entry is always added to the groups. A session whose
                    // ParticipantGroups is empty splits to a single "" and so still matches; such
                    // sessions are shown to every group.
                    if (!groups.Contains(""))
                    {
                        groups.Add("");
                    }

                    // A session is kept when any of its comma-separated groups equals one of the
                    // requested groups. Matching is exact and case-sensitive, so "A" and " A"
                    // differ.
                    old_programItems = programItems.Where(x => { var a = x.ParticipantGroups.Split(",").ToList().Intersect(groups); return a != null ? a.Any() : false; }).ToList();

                }
                catch (Exception ex)
                {

                }

                // Any exception leaves this list empty, so callers get no sessions rather than an
                // error.
                return old_programItems;
            }
        }

        public List<Programs> GetMyProgramByTagsListWithParticipantGroups(int eventId, string tags, string participantGroups)
        {
            lock (conn)
            {
                // Only entries that parse as integers are kept, after trimming, so the IN list
                // holds nothing but numbers. For example, "3, x,7" becomes "3,7".
                var tagIds = string.Join(",", (tags ?? "").Split(',').Select(t => t.Trim()).Where(t => int.TryParse(t, out _)));

                // DISTINCT stops a session that carries several of the requested tags from
                // appearing once per tag.
                var programItems = conn.Query<Programs>("SELECT distinct Programs.* FROM ProgramTags " +
                    "join ApplicationInstanceTags on ApplicationInstanceTags.Id = ProgramTags.TagId " +
                    "join Programs on ProgramTags.ProgramId = Programs.Id " +
                    "where ApplicationInstanceTags.Id in (" + tagIds + ") and ApplicationInstanceId = " + eventId + " ORDER BY  Programs.dateTime,Track COLLATE NOCASE asc,Title COLLATE NOCASE asc;");

                List<Programs> old_programItems = new List<Programs>();

                // The group filter runs only when the tag query found sessions. Otherwise the
                // result is an empty list.
                if (programItems != null && programItems.Any())
                {
                    List<string> groups = participantGroups != null ? participantGroups.Split(',').ToList() : null;

                    if (!groups.Contains(""))
                    {
                        groups.Add("");
                    }

                    old_programItems = programItems.Where(x => { var a = x.ParticipantGroups.Split(",").ToList().Intersect(groups); return a != null ? a.Any() : false; }).ToList();

                }

                return old_programItems;
            }
        }
        public int SaveProgramMedia(ProgramMedia programMedia)
        {
            lock (conn)
            {
                // Returns the count that SQLite-net's Insert reports for this row.
                return conn.Insert(programMedia);
            }
        }
        public int UpdateProgramMedia(ProgramMedia p)
        {
            lock (conn)
            {
                // The stored row is loaded and the incoming values are copied onto it. Columns not
                // copied below, such as evenId, keep their stored values.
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

                    return conn.Update(md);
                }

            }

            // Returns 0 when no stored media has this ProgramMediaId, and nothing is inserted in
            // that case.
            return 0;
        }
        public List<ProgramMedia> GetProgramMedia(int programId, int eventId)
        {
            lock (conn)
            {
                // Filters on evenId, the event column of ProgramMedia.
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
    }
}
