/*
 * Sync bookkeeping: one timestamp for each synced data area of an event.
 */
using System;
using SQLite;

namespace EventApp.Models
{
    /// <summary>
    /// The last sync times (UTC) of one event.
    /// </summary>
    public class Utility
    {
        /// <summary>
        /// As the primary key, this allows at most one row of sync times per event.
        /// </summary>
        [PrimaryKey]
        public int eventId { get; set; }
        public DateTime ProgramDatetime { get; set; }
        public DateTime customCategoryDatetime { get; set; }
        public DateTime MyInformationDateTime { get; set; }
        public DateTime MyTicketDatetime { get; set; }
        public DateTime NotificationDatetime { get; set; }
        public DateTime SocialDatetime { get; set; }
    }
}
