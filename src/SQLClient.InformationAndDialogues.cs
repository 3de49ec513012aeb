/*
 * Reads and writes the local database through the shared connection conn, and every method holds a
 * lock on conn for its whole query or update. The CustomCategories methods pick the rows for one
 * event: either the top-level rows (folderId 0) or the rows in one folder. Some of them return
 * whole rows and some return only the customCategoryItemId values as strings. The
 * ...WithParticipantGroups variants run the same SQL, then filter the rows in memory against a
 * comma-separated group list, keeping the SQL order. Dialogue rows are inserted, updated in place
 * or deleted by various keys, and the Utility rows for an event hold the notification and social
 * timestamps.
 */
using System;
using System.Collections.Generic;
using EventApp.Models;
using System.Linq;

namespace EventApp
{
    public partial class SQLClient
    {
        public List<CustomCategories> GetInformationListWithExternalUrl(int eventId)
        {
            lock (conn)
            {
                return conn.Table<CustomCategories>().Where(c => c.eventId == eventId && c.ContentType == "ExternalUrl").OrderBy(c => c.SortOrder).OrderBy(c => c.Name).ToList<CustomCategories>();
            }
        }
        /// <summary>
        /// Returns the whole rows of one folder, ordered by SortOrder and then by Name, ignoring
        /// case for Name.
        /// </summary>
        public List<CustomCategories> GetFolderItemFromCustomCategories(int folderId,int EventId)
        {
            lock (conn)
            {
                return conn.Query<CustomCategories>("SELECT * FROM CustomCategories where folderId = ? And eventId = ? ORDER BY SortOrder, Name COLLATE NOCASE asc;", folderId, EventId);
            }
        }
        /// <summary>
        /// Filters on both the item id and eventId, so media stored under the same item id for
        /// another event is left out.
        /// </summary>
        public List<CustomCategoryMedias> GetCustomCategoryMedia(int customCategorItemId, int eventId)
        {
            lock (conn)
            {


                return conn.Table<CustomCategoryMedias>().Where(c => c.customCategoryItemId == customCategorItemId && c.eventId == eventId).ToList();
            }
        }

        /// <summary>
        /// Matches on the item id alone, across all events, and returns the first row after
        /// sorting, or null when no row matches.
        /// </summary>
        public CustomCategories GetItemFromCustomCategories(int customCategoryItemId)
        {
            lock(conn)
            {
                var list = conn.Table<CustomCategories>().Where(c => c.customCategoryItemId == customCategoryItemId).OrderBy(c => c.SortOrder).OrderBy(c => c.Name).ToList();
                return (list.Count > 0 ? list[0] : null);
            }
        }
        public List<LinkedPrograms> GetLinkedPrograms(int customCategorItemId, int eventId)
        {
            lock (conn)
            {
                return conn.Table<LinkedPrograms>().Where(c => c.customCategoryItemId == customCategorItemId && c.eventId == eventId).ToList();
            }
        }
        /// <summary>
        /// Returns only the item ids of the event's top-level rows (folderId 0), as strings in
        /// display order.
        /// </summary>
        public List<string> GetInformationListWithoutFolder(int eventId)
        {
            lock (conn)
            {
                // The CASE puts rows whose folderName is NULL or non-empty first and rows with an
                // empty folderName last. For example, NULL gives 0, 'A' gives 0 and '' gives 1.
                // The IS NULL test is needed because NULL != '' evaluates to NULL in SQL, not
                // true. After that, rows sort by folderName, SortOrder and Name, all ignoring
                // case.
                return conn.Query<CustomCategories>("SELECT * FROM CustomCategories where eventId = ? and folderId = 0 ORDER BY case when [folderName] is null or  [folderName] !='' then 0 else 1 end  , [folderName] COLLATE NOCASE ,SortOrder COLLATE NOCASE,Name COLLATE NOCASE asc;", eventId)
                    .Select(Information => Information.customCategoryItemId.ToString()).ToList();
            }
        }
        /// <summary>
        /// Runs the same folder query as GetInformationListTitleForFolder, but returns only the
        /// item ids as strings.
        /// </summary>
        public List<string> GetInformationListForFolder(int folderId,int EventId)
        {
            lock (conn)
            {
                return conn.Query<CustomCategories>("SELECT * FROM CustomCategories where folderId = ? And eventId = ? ORDER BY SortOrder, Name COLLATE NOCASE asc;", folderId, EventId)
                    .Select(CustomCategories => CustomCategories.customCategoryItemId.ToString()).ToList();
            }
        }
        
        /// <summary>
        /// Runs the same top-level query as GetInformationListWithoutFolder, but returns the whole
        /// rows.
        /// </summary>
        public List<CustomCategories> GetInformationListTitle(int eventId)
        {
            lock (conn)
            {
                return conn.Query<CustomCategories>("SELECT * FROM CustomCategories where eventId = ? and folderId = 0 ORDER BY case when [folderName] is null or  [folderName] !='' then 0 else 1 end  , [folderName] COLLATE NOCASE ,SortOrder COLLATE NOCASE,Name COLLATE NOCASE asc;", eventId);
            }
        }
        public List<CustomCategories> GetInformationListTitleForFolder(int folderId, int EventId)
        {
            lock (conn)
            {
                return conn.Query<CustomCategories>("SELECT * FROM CustomCategories where folderId = ? And eventId = ? ORDER BY SortOrder, Name COLLATE NOCASE asc;", folderId, EventId);
            }
        }
        /// <summary>
        /// Takes in every row of the event, whatever its folder, and has no folderName tiebreak
        /// after the CASE. It then applies the same participant-group filter as the other
        /// ...WithParticipantGroups methods.
        /// </summary>
        public List<CustomCategories> GetCustomCategoryListWithParticipantGroups(int eventId, string partipantGroups)
        {
            lock (conn)
            {
                var query = conn.Query<CustomCategories>("SELECT * FROM CustomCategories where eventId = ? ORDER BY case when [folderName] is null or [folderName] !='' then 0 else 1 end ,SortOrder COLLATE NOCASE,Name COLLATE NOCASE asc;", eventId);

                // Splits the caller's groups on commas exactly as given, without trimming, so "A,
                // B" yields "A" and " B". A null input starts from an empty list.
                List<string> groups = partipantGroups != null ? partipantGroups.Split(',').ToList() : new List<string>();
                // The empty string is always added to the set, once. A row whose ParticipantGroups
                // is "" splits to [""] and so matches every caller. For example, with input "A,B"
                // the set is {A, B, ""}: the row "B,C" matches through B, the row "" matches
                // through "", and the row "C" is dropped.
                if (!groups.Contains(""))
                {
                    groups.Add("");
                }
                // A row is kept when at least one of its comma-separated groups equals one of the
                // caller's groups exactly. Where keeps the order from the SQL ORDER BY.
                return query.Where(x => x.ParticipantGroups.Split(",").ToList().Intersect(groups)?.Any() == true).ToList();
            }
        }
        public List<CustomCategories> GetFolderItemFromCustomCategoriesWithParticipantGroups(int folderId, int EventId, string partipantGroups)
        {
            lock (conn)
            {
                // This is the folder query from GetFolderItemFromCustomCategories, followed by the
                // group filter described above.
                var query = conn.Query<CustomCategories>("SELECT * FROM CustomCategories where folderId = ? And eventId = ? ORDER BY SortOrder, Name COLLATE NOCASE asc;", folderId, EventId);

                List<string> groups = partipantGroups != null ? partipantGroups.Split(',').ToList() : new List<string>();
                if (!groups.Contains(""))
                {
                    groups.Add("");
                }
                return query.Where(x => x.ParticipantGroups.Split(",").ToList().Intersect(groups)?.Any() == true).ToList();
            }
        }
        public List<string> GetInformationListWithoutFolderWithParticipantGroups(int eventId , string partipantGroups)
        {
            lock (conn)
            {
                var query =  conn.Query<CustomCategories>("SELECT * FROM CustomCategories where eventId = ? and folderId = 0 ORDER BY case when [folderName] is null or  [folderName] !='' then 0 else 1 end  , [folderName] COLLATE NOCASE ,SortOrder COLLATE NOCASE,Name COLLATE NOCASE asc;", eventId);

                List<string> groups = partipantGroups != null ? partipantGroups.Split(',').ToList() : new List<string>();
                if (!groups.Contains(""))
                {
                    groups.Add("");
                }
                // Filters with the same group rule as the whole-row variants, then maps the rows
                // that survive to their item ids as strings.
                return query.Where(x => x.ParticipantGroups.Split(",").ToList().Intersect(groups)?.Any() == true).Select(Information => Information.customCategoryItemId.ToString()).ToList();
            }
        }
        public List<string> GetInformationListForFolderWithParticipantGroups(int folderId,int EventId,string partipantGroups)
        {
            lock (conn)
            {
                // This is the folder query of GetInformationListForFolder, with the group filter
                // applied before the ids are taken.
                var query =  conn.Query<CustomCategories>("SELECT * FROM CustomCategories where folderId = ? And eventId = ? ORDER BY SortOrder, Name COLLATE NOCASE asc;", folderId, EventId);
                
                List<string> groups = partipantGroups != null ? partipantGroups.Split(',').ToList() : new List<string>();
                if (!groups.Contains(""))
                {
                    groups.Add("");
                }
                return query.Where(x => x.ParticipantGroups.Split(",").ToList().Intersect(groups)?.Any() == true).Select(CustomCategories => CustomCategories.customCategoryItemId.ToString()).ToList();
            }
        }

        public List<CustomCategories> GetInformationListTitleWithParticipantGroups(int eventId , string partipantGroups)
        {
            lock (conn)
            {
                var query = conn.Query<CustomCategories>("SELECT * FROM CustomCategories where eventId = ? and folderId = 0 ORDER BY case when [folderName] is null or  [folderName] !='' then 0 else 1 end  , [folderName] COLLATE NOCASE ,SortOrder COLLATE NOCASE,Name COLLATE NOCASE asc;", eventId);

                List<string> groups = partipantGroups != null ? partipantGroups.Split(',').ToList() : new List<string>();
                if (!groups.Contains(""))
                {
                    groups.Add("");
                }
                return query.Where(x => x.ParticipantGroups.Split(",").ToList().Intersect(groups)?.Any() == true).ToList();
            }
        }
        public List<CustomCategories> GetInformationListTitleForFolderWithParticipantGroups(int folderId, int EventId, string partipantGroups)
        {
            lock (conn)
            {
                var query = conn.Query<CustomCategories>("SELECT * FROM CustomCategories where folderId = ? And eventId = ? ORDER BY SortOrder, Name COLLATE NOCASE asc;", folderId, EventId);
                
                List<string> groups = partipantGroups != null ? partipantGroups.Split(',').ToList() : new List<string>();
                if (!groups.Contains(""))
                {
                    groups.Add("");
                }
                return query.Where(x => x.ParticipantGroups.Split(",").ToList().Intersect(groups)?.Any() == true).ToList();
            }
        }
        /// <summary>
        /// Adds a new row and returns the value of conn.Insert. Use UpdateDialogue for a row that
        /// already exists.
        /// </summary>
        public int SaveDialogue(Dialogue dialogue)
        {
            lock (conn)
            {
                return conn.Insert(dialogue);
            }
        }

        /// <summary>
        /// Runs the DELETE through Query&lt;Dialogue&gt;, and the returned list is discarded. Every
        /// row with this NotificationId is removed.
        /// </summary>
        public void deleteDialogue(int notificationId)
        {
            lock (conn)
            {
                conn.Query<Dialogue>("Delete from Dialogue where NotificationId = ?", notificationId);
            }
        }
        /// <summary>
        /// Removes the rows whose ParentQuestionnaireId matches, in any event.
        /// </summary>
        public void DeleteSubDialogues(int ParentSurveyId)
        {
            lock (conn)
            {
                conn.Query<Dialogue>("Delete from Dialogue where ParentQuestionnaireId = ?", ParentSurveyId);
            }
        }
        public void DeleteUnAnsweredDialogues()
        {
            lock (conn)
            {
                // Both tests are needed because TextAnswer = '' does not match NULL in SQL. The
                // delete covers every event.
                conn.Query<Dialogue>("Delete from Dialogue where TextAnswer='' or TextAnswer IS NULL");
            }
        }
        public void DeleteAllDialogues()
        {
            lock (conn)
            {
                conn.DeleteAll<Dialogue>();
            }
        }
        /// <summary>
        /// This is the same unanswered test as DeleteUnAnsweredDialogues, limited to one event.
        /// </summary>
        public void DeleteUnAnsweredDialgouesForEvent(int eventId)
        {
            lock (conn)
            {
                conn.Query<Dialogue>("Delete from Dialogue where (TextAnswer='' OR TextAnswer IS NULL) AND eventId = ?", eventId);
            }
        }
        public void DeleteAllDialoguesForEvent(int eventId)
        {
            lock (conn)
            {
                conn.Query<Dialogue>("Delete from Dialogue where eventId = ?", eventId);
            }
        }
        /// <summary>
        /// Updates only an existing row with n's NotificationId and never inserts one. When no row
        /// is found it returns 0, so callers must use SaveDialogue for a new row. If several rows
        /// share the id, only the first one returned is changed.
        /// </summary>
        public int UpdateDialogue(Dialogue n,int eventId)
        {
            lock (conn)
            {
                var existingObjects = conn.Table<Dialogue>().Where(c => c.NotificationId == n.NotificationId).ToList();
                if (existingObjects != null && existingObjects.Count > 0)
                {
                    var ex = existingObjects[0];

                    // eventId comes from the parameter, not from n. TextAnswer is not among the
                    // copied fields, so an answer already stored on the row survives the update.
                    ex.eventId = eventId;
                    ex.NotificationId = n.NotificationId;
                    ex.Title = n.Title;
                    ex.Description = n.Description;
                    ex.Created = n.Created;
                    ex.NotificationType = n.NotificationType;
                    ex.NotificationGroup = n.NotificationGroup;
                    ex.Group = n.Group;
                    ex.SortOrder = n.SortOrder;
                    ex.ThumbnailUrl = n.ThumbnailUrl;
                    ex.Code = n.Code;
                    ex.ImageUrl = n.ImageUrl;
                    ex.EnableClientShowResults = n.EnableClientShowResults;
                    ex.EnableResponseAnonymously = n.EnableResponseAnonymously;
                    ex.IsRespondOnlyOnce = n.IsRespondOnlyOnce;
                    ex.IndentityId = n.IndentityId;
                    ex.ParentQuestionnaireId = n.ParentQuestionnaireId;
                    ex.IsAllowNoResponse = n.IsAllowNoResponse;

                    // Returns the result of conn.Update on the modified row.
                    return conn.Update(ex);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Sets NotificationDatetime on the first Utility row of the event. It returns 0 and
        /// creates nothing when the event has no Utility row.
        /// </summary>
        public int UpdateDialogueDatetime(int eventId ,DateTime time)
        {
            lock (conn)
            {
                var existingObjects = conn.Table<Utility>().Where(c => c.eventId == eventId).ToList();
                if (existingObjects != null && existingObjects.Count > 0)
                {
                    var ex = existingObjects[0];
                    ex.NotificationDatetime = time;
                  
                    return conn.Update(ex);
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Sets SocialDatetime the same way UpdateDialogueDatetime sets NotificationDatetime, with
        /// the same 0 result when the event has no Utility row.
        /// </summary>
        public int UpdateSocialDatetime(int eventId, DateTime time)
        {
            lock (conn)
            {
                var existingObjects = conn.Table<Utility>().Where(c => c.eventId == eventId).ToList();
                if (existingObjects != null && existingObjects.Count > 0)
                {
                    var ex = existingObjects[0];
                    ex.SocialDatetime = time;

                    return conn.Update(ex);
                }
                else
                {
                    return 0;
                }
            }
        }
    }
}
