/*
 * Checks the rules behind the programme screens using fixed data. It covers how the view-model
 * builders group sessions into day headers and track rows, and which sessions the details pager
 * pages through for each activity type. It also covers event-zone time conversion and how
 * reminders are scheduled and cancelled. Shape flattens a built list into one string so that a
 * single assertion covers the whole layout, recursing into a track's sub-items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using AndroidHost;
using EventApp.HelperClasses;
using EventApp.Models;
using RecyclerWithExpandableView.Model;
using Xunit;
using static RecyclerWithExpandableView.Model.ProgramItemVM;

namespace EventApp.Tests
{
    /// <summary>The rules the programme screens rest on.</summary>
    public class ProgramRulesTests : IDisposable
    {
        readonly EventServer.EventServerApp server = ServerFixture.Start();

        public void Dispose() => Host.Reset();

        /// <summary>
        /// Each session falls on the given day of September 2030, starts on the hour and lasts 45
        /// minutes; myProgram 1 marks it a favourite.
        /// </summary>
        static Programs Session(int id, int day, int hour, string track = "", int myProgram = 0) => new Programs
        {
            programItemId = id, Title = "S" + id, Track = track, MyProgram = myProgram, ParticipantGroups = "",
            StartDate = new DateTime(2030, 9, day, hour, 0, 0), EndDate = new DateTime(2030, 9, day, hour, 45, 0)
        };

        static readonly List<Programs> Sessions = new List<Programs>
        {
            Session(1, 17, 9, myProgram: 1), Session(2, 17, 10, "T"), Session(3, 17, 11), Session(4, 17, 12, "T"), Session(5, 18, 9, "T"), Session(6, 18, 10)
        };

        /// <summary>
        /// A header prints as H plus its day, a track as its name with its sessions in brackets,
        /// and a session as programId#Id, followed by * for a favourite and the track colour for a
        /// session inside a track.
        /// </summary>
        static string Shape(IEnumerable<ProgramItemVM> items) => string.Join(" ", items.Select(x =>
            x.programType == ProgramType.ProgramHeader ? "H" + x.startDate.Day
            : x.programType == ProgramType.ProgramTrack ? x.Track + "[" + Shape(x.subProgramItems) + "]"
            : x.programId + "#" + x.Id + (x.IsFavourite ? "*" : "") + (x.IsTrackSubItem ? x.TrackColor : "")));

        [Fact]
        public void AllProgrammeGroupsDaysAndATracksSessionsOfADayNumberingPages()
        {
            var items = new ProgramItemVM().SetViewModelForAllProgramItems(null, Sessions, new List<ProgramTrack> { new ProgramTrack { Track = "T", TrackColor = "#112233" } }, null);
            // Traced: day 17 gives H17, session 1 (favourite) with Id 0, a T row holding sessions
            // 2 and 4 numbered 0 and 1, then session 3 with Id 1; day 18 gives H18, a T row with
            // session 5 numbered 0, then session 6 with Id 2. Top-level sessions number on across
            // both days (0, 1, 2), and each track numbers its own sessions from 0.
            Assert.Equal("H17 1#0* T[2#0#112233 4#1#112233] 3#1 H18 T[5#0#112233] 6#2", Shape(items));
            Assert.Equal(EventApp.Core.HelperClasses.DateTimeStandardFormatsHelper.Instance.GetProgramListTime(Sessions[0].StartDate) + " - " + EventApp.Core.HelperClasses.DateTimeStandardFormatsHelper.Instance.GetProgramListTime(Sessions[0].EndDate), items[1].programDate);
            // The My Programs builder makes no track rows: every session goes under its day header
            // and they number 0 to 5 straight through.
            Assert.Equal("H17 1#0* 2#1 3#2 4#3 H18 5#4 6#5", Shape(new ProgramItemVM().SetViewModelForMyProgramItems(null, Sessions, null)));
        }

        [Fact]
        public void DetailsPagerPagesTheListItWasOpenedFrom()
        {
            var seed = server.Seed;
            SQLClient.getInstance().deleteEvent(seed.EventId);
            EventApp.Core.HelperClasses.APICalls.APIClient.getInstance().GetParticipantInfo(seed.AuthToken, seed.EventId).Wait();
            EventApp.Core.HelperClasses.APICalls.APIClient.getInstance().GetPrograms(seed.AuthToken, seed.EventId).Wait();
            // Session 109 is made the only favourite, so the MyProgram adapter has exactly one
            // page.
            SQLClient.getInstance().SetMyProgram(109, 1, seed.EventId);
            var storage = AndroidSecureStorage.GetInstance();
            // Set writes a key under the app-scoped name. Pages stores the activity type and then
            // builds a fresh adapter, whose programList is the list it pages.
            void Set(string key, string value) => storage.SetString(AndroidSecureStorage.GetFormattedAppString(7, key), value).Wait();
            int[] Pages(string activityType)
            {
                Set("ActivityType", activityType);
                return new ProgramFragmentAdapter(new AndroidX.Fragment.App.FragmentManager(null)).programList.Select(x => x.programItemId).ToArray();
            }
            // All three keys are written once, before the four adapters are built, so the
            // assertions show which list each activity type yields from the same stored state.
            Set("SelectedTags", "'2'");
            Set("ProgramTrackTitle", "Cloud");
            Set("StartDate", new DateTime(2030, 9, 17, 10, 30, 0).ToString());
            Assert.Equal(new[] { 101, 105, 108, 107, 109 }, Pages("ProgramMain"));
            Assert.Equal(new[] { 102, 103, 104 }, Pages("ProgramTrack"));
            Assert.Equal(new[] { 109 }, Pages("MyProgram"));
            Assert.Equal(new[] { 102, 107 }, Pages("ProgramFiltered"));
        }

        [Fact]
        public void EventTimesConvertFromTheEventsZoneToTheDevices()
        {
            // 09:00 in Helsinki is 06:00 UTC in September, under summer time at UTC+3. An empty
            // zone name returns the time unchanged.
            Assert.Equal(new DateTime(2030, 9, 17, 6, 0, 0), TimeZoneHelper.GetLocalDateTime(new DateTime(2030, 9, 17, 9, 0, 0), "Europe/Helsinki").ToUniversalTime());
            Assert.Equal(new DateTime(2030, 9, 17, 9, 0, 0), TimeZoneHelper.GetLocalDateTime(new DateTime(2030, 9, 17, 9, 0, 0), ""));
            // An id of -1 counts as matching the local zone and as having no zone assigned.
            Assert.True(TimeZoneHelper.IsEqualsToLocalTimeZone(-1));
            Assert.False(TimeZoneHelper.HasTimeZoneAssigned(-1));
        }

        [Fact]
        public void RemindersAreScheduledBeforeTheStartOncePerSessionAndCancelled()
        {
            // Scheduled is a static list shared by every test, so it is emptied first.
            AlarmManager.Scheduled.Clear();
            var context = Application.Context;
            var start = new DateTime(2030, 9, 17, 9, 0, 0);
            // Worked through the expected alarms: each fires 10 minutes before its start, so
            // start+1h gives start+50min and start gives start-10min. The second call for session
            // 101 leaves only its own alarm, and the session starting in 5 minutes gets none.
            RemindersHelperClass.AddReminder(context, 0, start, "S1", 101, "MyProgramReminder");
            RemindersHelperClass.AddReminder(context, 5, start.AddHours(1), "S1", 101, "MyProgramReminder");
            RemindersHelperClass.AddReminder(context, 1, DateTime.Now.AddMinutes(5), "Soon", 102, "MyProgramReminder");
            RemindersHelperClass.AddReminder(context, 2, start, "S3", 103, "MyProgramReminder");
            Assert.Equal(new[] { new DateTimeOffset(start.AddMinutes(50)).ToUnixTimeMilliseconds(), new DateTimeOffset(start.AddMinutes(-10)).ToUnixTimeMilliseconds() },
                AlarmManager.Scheduled.Select(a => a.TriggerAtMillis));
            // The pending intent reopens the listing on session 101, flagged as coming from a
            // reminder.
            Assert.Contains("ProgramListingActivity ProgramId=101 CameFromReminder=true EnableProgram=true", Host.Screen());
            // Cancelling by session id removes only session 101's alarm and leaves session 103's.
            // CancelAllReminder then clears every alarm, including the one re-added for 101.
            RemindersHelperClass.CancelReminder(context, 101);
            Assert.Single(AlarmManager.Scheduled);
            RemindersHelperClass.AddReminder(context, 0, start, "S1", 101, "MyProgramReminder");
            RemindersHelperClass.CancelAllReminder(context);
            Assert.Empty(AlarmManager.Scheduled);
        }
    }
}
