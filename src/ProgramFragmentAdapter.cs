/*
 * Builds the session details pager's page list once, in the constructor. It uses values kept in
 * secure storage: which list was open, the event, and the signed-in participant's groups. Each
 * page is a ProgramFragment made from its session's programItemId. A list row's Id in
 * ProgramItemVM picks the page to open, so this page order has to match the order used to number
 * those rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidX.Fragment.App;
using EventApp.HelperClasses;
using EventApp.Models;

namespace EventApp
{
    /// <summary>
    /// The session details pager's pages: the sessions of the list the pager was opened from, which
    /// ProgramDetailsSlideActivity stores as ActivityType, StartDate and ProgramTrackTitle.
    /// </summary>
    public class ProgramFragmentAdapter : FragmentStatePagerAdapter
    {
        public List<Programs> programList;

        public ProgramFragmentAdapter(FragmentManager fm) : base(fm)
        {
            var storage = AndroidSecureStorage.GetInstance();
            // Reads storage synchronously with .Result, since a constructor cannot await.
            int appId = storage.GetCurrentAppId().Result;
            string activityType = storage.GetString(AndroidSecureStorage.GetFormattedAppString(appId, "ActivityType")).Result;
            int eventId = Convert.ToInt32(storage.GetString(AndroidSecureStorage.GetFormattedAppString(appId, "GlobalEventId")).Result);
            string participantGroups = SQLClient.getInstance().GetParticipantInformation().ParticipantGroups;
            switch (activityType)
            {
                case "ProgramTrack":
                    // That track's sessions of that day.
                    string track = storage.GetString(AndroidSecureStorage.GetFormattedAppString(appId, "ProgramTrackTitle")).Result;
                    // StartDate is stored as a string; only its date part is kept, so any session
                    // starting that day matches.
                    DateTime day = Convert.ToDateTime(storage.GetString(AndroidSecureStorage.GetFormattedAppString(appId, "StartDate")).Result).Date;
                    programList = SQLClient.getInstance().GetProgramListWithParticipantGroups(eventId, participantGroups).Where(x => x.Track == track && x.StartDate.Date == day).ToList();
                    break;
                case "MyProgram":
                    programList = SQLClient.getInstance().GetMyProgramListbyParticipantGroup(eventId, participantGroups);
                    break;
                case "ProgramFiltered":
                    string selectedTags = storage.GetString(AndroidSecureStorage.GetFormattedAppString(appId, "SelectedTags")).Result;
                    // The stored SelectedTags string is passed to the database query unchanged.
                    programList = SQLClient.getInstance().GetMyProgramByTagsListWithParticipantGroups(eventId, selectedTags, participantGroups);
                    break;
                default:
                    // The full programme pages through the sessions outside tracks.
                    programList = SQLClient.getInstance().GetProgramListWithParticipantGroups(eventId, participantGroups).Where(x => x.Track == "").ToList();
                    break;
            }
        }

        /// <summary>
        /// Counts programList, which every branch of the switch sets.
        /// </summary>
        public override int Count => programList.Count;

        public override Fragment GetItem(int position)
        {
            // Creates a new fragment for the page; FragmentStatePagerAdapter may destroy and
            // recreate pages as the user scrolls.
            return new ProgramFragment(programList[position].programItemId.ToString());
        }
    }
}
