/*
 * Pairs an event id with a date and time.
 */
using System;

namespace EventApp.Models
{
    public class Brand
    {
        public int eventId { get; set; }
        public DateTime BrandDatetime { get; set; }
    }
}
