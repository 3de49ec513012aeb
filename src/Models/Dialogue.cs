/*
 * A SQLite row for one dialogue, mapped by the sqlite-net attributes. An auto-incremented Id keys
 * the row. The other columns hold the item's text, type and group, sort order, thumbnail and image
 * links, response options, a parent questionnaire id and a text answer.
 */
using System;
using SQLite;

namespace EventApp.Models
{
    public class Dialogue
    {
        /// <summary>
        /// Row key only; a dialogue is found by NotificationId.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int NotificationId { get; set; }
        public int eventId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public DateTime Created { get; set; }
        public string NotificationType { get; set; }
        public string NotificationGroup { get; set; }
        public string Group { get; set; }
        public int SortOrder { get; set; }
        public string ThumbnailUrl { get; set; }
        public string Code { get; set; }
        public string ImageUrl { get; set; }
        public bool EnableClientShowResults { get; set; }
        public bool EnableResponseAnonymously { get; set; }
        public bool IsRespondOnlyOnce { get; set; }
        public bool IsAllowNoResponse { get; set; }
        public int IndentityId { get; set; }
        public int ParentQuestionnaireId { get; set; }
        public string TextAnswer { get; set; }
    }
}
