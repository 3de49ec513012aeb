/*
 * Runs APIClient calls against the in-process event server that ServerFixture starts, then checks
 * what the client returned and what it wrote through SQLClient. Every test takes the seed account
 * from the fixture, so server state changed by one test is seen by the others. The removed-event
 * test therefore restores the event in a finally block, even when its assertion fails.
 */
using System.Linq;
using EventApp.Core.HelperClasses.APICalls;
using Xunit;

namespace EventApp.Tests
{
    /// <summary>APIClient against the EventServer replacement, on the shared database.</summary>
    public class APIClientTests
    {
        [Fact]
        public void GetPrograms_StoresSessionsTagsAndTracks()
        {
            var seed = ServerFixture.Start().Seed;
            var db = SQLClient.getInstance();

            // GetPrograms reports its outcome as a status string, which these tests pin: "success"
            // here, "failed" for a token no account holds, and "removed" for an event the server
            // marks removed.
            Assert.Equal("success", APIClient.getInstance().GetPrograms(seed.AuthToken, seed.EventId, "AllProgram").Result);

            // "A,B" is the comma-separated participant-group filter. The expected list is not in
            // id order (105 before 104, 108 before 107), so the assertion also fixes the order the
            // query returns.
            var sessions = db.GetProgramListWithParticipantGroups(seed.EventId, "A,B");
            Assert.Equal(new[] { 101, 102, 103, 105, 104, 108, 107, 109 }, sessions.Select(x => x.programItemId));
            Assert.DoesNotContain(sessions, x => x.programItemId == 106);
            // The filtered sessions must fall on exactly two calendar days.
            Assert.Equal(2, sessions.Select(x => x.StartDate.Date).Distinct().Count());
            Assert.Equal(new[] { "Keynote", "Networking", "Workshop" }, db.GetAllTagsForEvent(seed.EventId).Select(x => x.TagName));
            // Tag id "1" is passed as a string, and with the same group filter only sessions 101
            // and 109 carry it.
            Assert.Equal(new[] { 101, 109 }, db.GetMyProgramByTagsListWithParticipantGroups(seed.EventId, "1", "A,B").Select(x => x.programItemId));
            var track = Assert.Single(db.GetProgramTracksForEvent(seed.EventId));
            // Comparing a tuple checks the track's name and colour in one assertion.
            Assert.Equal(("Cloud", "#1E88E5"), (track.Track, track.TrackColor));
            Assert.Equal(3, sessions.Count(x => x.Track == "Cloud"));
            Assert.Single(db.GetUtility(seed.EventId));
        }

        [Fact]
        public void GetPrograms_UnknownToken_Failed()
        {
            var seed = ServerFixture.Start().Seed;

            // The token matches no seed account, so the call must complete with "failed"; a
            // faulted task would throw from Result and fail the test instead.
            Assert.Equal("failed", APIClient.getInstance().GetPrograms("not-a-token", seed.EventId).Result);
        }

        [Fact]
        public void GetPrograms_RemovedEvent_Removed()
        {
            var server = ServerFixture.Start();
            // The removed flag stays on the server across tests, so it is undone in finally to
            // keep later GetPrograms calls from seeing "removed".
            server.RemoveEvent(server.Seed.EventId);
            try
            {
                Assert.Equal("removed", APIClient.getInstance().GetPrograms(server.Seed.AuthToken, server.Seed.EventId).Result);
            }
            finally
            {
                server.RestoreEvent(server.Seed.EventId);
            }
        }
    }
}
