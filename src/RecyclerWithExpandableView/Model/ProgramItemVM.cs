using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using EventApp.Core.HelperClasses;
using EventApp.Models;

namespace RecyclerWithExpandableView.Model
{
    /// <summary>
    /// One row of the programme lists: a day header, a session, or (in the full programme) a track's
    /// sessions of one day, which expand under it.
    /// </summary>
    public class ProgramItemVM
    {
        public enum ProgramType { ProgramHeader, ProgramItem, ProgramTrack }
        public enum ProgramFragmentType { ProgramMain, MyProgram }

        /// <summary>For a session, the page of the details pager opened from its list.</summary>
        public int Id { get; set; }
        public int programId { get; set; }
        public string title { get; set; }
        public string programDate { get; set; }
        public DateTime startDate { get; set; }
        public string ImageUrl { get; set; }
        public string Track { get; set; }
        public string TrackColor { get; set; }
        public bool IsFavourite { get; set; }
        public bool IsTrackSubItem { get; set; }
        public bool IsExpanded { get; set; }
        public ProgramType programType { get; set; }
        public List<ProgramItemVM> subProgramItems { get; set; } = new List<ProgramItemVM>();

        /// <summary>
        /// Each day's header, then its sessions; a track's sessions of a day become one track row where
        /// the first of them falls. Sessions outside tracks are numbered in list order, as the pager
        /// pages them; a track's sessions are numbered within the track's day.
        /// </summary>
        public List<ProgramItemVM> SetViewModelForAllProgramItems(Context context, List<Programs> programs, List<ProgramTrack> tracks, MenuEvents eventDetails)
        {
            var items = new List<ProgramItemVM>();
            int page = 0;
            foreach (var day in programs.GroupBy(x => x.StartDate.Date))
            {
                items.Add(Header(day.Key));
                foreach (var program in day)
                {
                    if (string.IsNullOrEmpty(program.Track))
                    {
                        items.Add(Item(program, page++));
                    }
                    else if (!items.Any(x => x.programType == ProgramType.ProgramTrack && x.Track == program.Track && x.startDate.Date == day.Key))
                    {
                        var color = tracks.FirstOrDefault(x => x.Track == program.Track)?.TrackColor ?? EventApp.Utils.topNavBackgroundColor;
                        var sessions = day.Where(x => x.Track == program.Track).Select((x, i) => Item(x, i)).ToList();
                        sessions.ForEach(x => { x.IsTrackSubItem = true; x.TrackColor = color; });
                        items.Add(new ProgramItemVM { programType = ProgramType.ProgramTrack, title = program.Track, Track = program.Track, TrackColor = color, startDate = program.StartDate, subProgramItems = sessions });
                    }
                }
            }
            return items;
        }

        public List<ProgramItemVM> SetViewModelForMyProgramItems(Context context, List<Programs> programs, MenuEvents eventDetails)
        {
            return DaysAndSessions(programs);
        }

        public List<ProgramItemVM> SetViewModelForFilterProgramItems(Context context, List<Programs> programs, MenuEvents eventDetails)
        {
            return DaysAndSessions(programs);
        }

        /// <summary>Each day's header, then its sessions, numbered in list order.</summary>
        static List<ProgramItemVM> DaysAndSessions(List<Programs> programs)
        {
            var items = new List<ProgramItemVM>();
            int page = 0;
            foreach (var day in programs.GroupBy(x => x.StartDate.Date))
            {
                items.Add(Header(day.Key));
                items.AddRange(day.Select(x => Item(x, page++)));
            }
            return items;
        }

        static ProgramItemVM Header(DateTime day)
        {
            return new ProgramItemVM { programType = ProgramType.ProgramHeader, title = DateTimeStandardFormatsHelper.Instance.GetProgramListDateHeader(day), startDate = day };
        }

        static ProgramItemVM Item(Programs program, int page)
        {
            var formats = DateTimeStandardFormatsHelper.Instance;
            return new ProgramItemVM
            {
                programType = ProgramType.ProgramItem,
                Id = page,
                programId = program.programItemId,
                title = program.Title,
                programDate = formats.GetProgramListTime(program.StartDate) + (program.HideEndTimeDuration ? "" : " - " + formats.GetProgramListTime(program.EndDate)),
                startDate = program.StartDate,
                ImageUrl = program.MainMediaUrl,
                Track = program.Track,
                IsFavourite = program.MyProgram != 0
            };
        }
    }
}
