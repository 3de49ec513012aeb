/*
 * Drives the attendee screens through the Host harness. A test starts an activity, waits for views
 * to appear, sends console-style commands (tap, choose, fill, show, button, open), then checks
 * visible text, toasts, handed intents and what the server stored. xUnit builds a new instance for
 * each test, so the constructor resets the seed event's local data and refetches participant info
 * before every test, and Dispose resets the Host. Tests that change server state, such as removing
 * the event or clearing a participant, undo it in finally or at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Widget;
using AndroidHost;
using EventApp.Core.HelperClasses.APICalls;
using EventApp.HelperClasses;
using EventApp.Models;
using Xunit;

namespace EventApp.Tests
{
    public class AttendeeScreensTests : IDisposable
    {
        /// <summary>
        /// A field initializer runs before the constructor body, so EventId can already be read in
        /// the constructor.
        /// </summary>
        readonly EventServer.EventServerApp server = ServerFixture.Start();
        int EventId => server.Seed.EventId;

        public AttendeeScreensTests()
        {
            // The local rows for the seed event are dropped before participant info is fetched
            // again. This way tests such as the fetch-when-none-is-stored case begin without rows
            // left by an earlier test.
            SQLClient.getInstance().deleteEvent(EventId);
            Host.OnUi(() => APIClient.getInstance().GetParticipantInfo(server.Seed.AuthToken, EventId).Wait());
        }

        public void Dispose() => Host.Reset();

        /// <summary>
        /// Returns the n-th visible view with the id that is of type T, or null when there are
        /// fewer than n+1 such views.
        /// </summary>
        static T View<T>(string id, int n = 0) where T : Android.Views.View => Host.FindVisible(id).OfType<T>().ElementAtOrDefault(n);
        static string Text(string id, int n = 0) => View<TextView>(id, n)?.Text;
        /// <summary>
        /// Collects views by type instead of by id; the segment screen's controls are found this
        /// way.
        /// </summary>
        static List<T> Unnamed<T>() => Host.Visible(Host.Current.ContentView).OfType<T>().ToList();
        /// <summary>
        /// Last() throws when no intent has been handed yet, so use this only after an action that
        /// hands one.
        /// </summary>
        static Intent Handed => Host.HandedIntents.Last();
        /// <summary>A device console command without the screen print, which would take the toasts.</summary>
        static void Do(string line) => Host.OnUi(() => Host.Commands[line.Split(' ')[0]](line.Split(' ')), 800);

        [Fact]
        public void ParticipantPageShowsTheFetchedParticipantHandsAContactInsertAndCloses()
        {
            // Host.Start passes its extras as strings, so the participant id is given as text.
            Host.Start("LeaderBoardParticipantActivity", new Dictionary<string, string> { ["ParticipantId"] = "1002" });
            Assert.True(Host.WaitFor(() => Text("txtParticipantName") == "Maria Virtanen"));
            Assert.Equal("CTO, Polar Systems", Text("txtParticipantTitle"));

            Do("tap txtAdd");
            Assert.Equal(Intent.ActionInsert, Handed.Action);
            // The extras are read in the order name, phone, email, notes and compared to the
            // expected contact in one array.
            Assert.Equal(new[] { "Maria Virtanen", "+358 40 555 0102", "maria.virtanen@example.com", "Keynote speaker, ask about the cloud track." },
                new[] { "name", "phone", "email", "notes" }.Select(Handed.GetStringExtra));

            Do("tap txtBackIcon");
            // The back icon must finish the activity and leave no current screen.
            Assert.Null(Host.Current);
        }

        [Fact]
        public void ContactNotesFallBackToNotesWhenNoteIsBlank()
        {
            Host.Start("LeaderBoardParticipantActivity", new Dictionary<string, string> { ["ParticipantId"] = "1003" });
            Assert.True(Host.WaitFor(() => Text("txtParticipantName") == "Jonas Berg"));
            Do("tap txtAdd");
            // The test's premise is that this participant's note is blank, so the notes extra must
            // carry the fallback text.
            Assert.Equal("Runs the design workshop.", Handed.GetStringExtra("notes"));
        }

        [Fact]
        public void MyInformationFetchesWhenNoneIsStored()
        {
            Host.Start("MyInformationActivity");
            // Waits until three key rows show; the value check then reads the first row.
            Assert.True(Host.WaitFor(() => Host.FindVisible("txtMyInfoKey").Count() == 3));
            Assert.Equal("Hotel Kamp, room 412", Text("txtMyInfoValue"));
            Assert.Null(View<TextView>("emptyList"));
        }

        [Fact]
        public void MyInformationShowsTheEmptyTextAndOfflineTheInternetToast()
        {
            // Offline, the toast and the empty text are expected right after start, so no wait is
            // needed.
            Host.Online = false;
            Host.Start("MyInformationActivity");
            Assert.Equal(new[] { "Internet connection required" }, Host.Toasts);
            Assert.NotNull(View<TextView>("emptyList"));

            Host.Reset();
            // Signs in as a second account on event 502, whose information is expected to produce
            // no rows.
            SignIn("open-token-8d41e7c2", 502);
            Host.Start("MyInformationActivity");
            // The predicate never holds, so this is a plain 1500 ms delay that gives any fetch
            // time to finish before the empty state is checked.
            Host.WaitFor(() => false, 1500);
            Assert.NotNull(View<TextView>("emptyList"));
            Assert.Empty(Host.FindVisible("txtMyInfoKey"));
        }

        [Theory]
        [InlineData(1, false)]
        [InlineData(-1, true)]
        public void MyInformationRefreshesOnlyWhenOlderThanMenuRefreshTime(int minutesLeft, bool refreshes)
        {
            var db = SQLClient.getInstance();
            db.SaveMyInformation(new List<MyInformation> { new MyInformation { Id = 9, participantId = 1001, KeyInformation = "Stored", KeyValue = "old" } }, EventId);
            // The stored time becomes menuRefreshTime - minutesLeft minutes ago. With minutesLeft
            // 1 that is one minute short of the refresh age, so "Stored" stays; with -1 it is one
            // minute past, so the screen refetches and shows "Hotel".
            db.UpdateMyInformationDatetime(EventId, DateTime.Now.AddMinutes(minutesLeft - Utils.menuRefreshTime));
            Host.Start("MyInformationActivity");
            // In the no-refresh case this wait runs out after 2000 ms, and the assertion below
            // then tells the two cases apart.
            Host.WaitFor(() => Text("txtMyInfoKey") == "Hotel", 2000);
            Assert.Equal(refreshes ? "Hotel" : "Stored", Text("txtMyInfoKey"));
        }

        void ResetSegmentAnswers()
        {
            // Posts fixed answers so every segment test starts with the same prefill: text
            // "Developer", no choice for question 2 (the store reads a null back as choice 0), and
            // choice 32 for question 3.
            APIClient.getInstance().SaveSegmentResponse(server.Seed.AuthToken, new List<SegmentResponse>
            {
                new SegmentResponse { Id = 1, Value = "Developer" }, new SegmentResponse { Id = 2, Value = null }, new SegmentResponse { Id = 3, Value = 32 }
            }).Wait();
        }

        void StartSegments()
        {
            ResetSegmentAnswers();
            Host.Start("SegmentActivity");
            // The screen is ready once both choice questions have built their spinners.
            Assert.True(Host.WaitFor(() => Unnamed<Spinner>().Count == 2));
        }

        [Fact]
        public void SegmentQuestionsArePrefilledAskForAllAnswersThenSaveAndOpenTheStartPage()
        {
            // Stores dialogue 5 so the test can check below that saving the segments took it away.
            SQLClient.getInstance().SaveDialogue(new Dialogue { NotificationId = 5, eventId = EventId });
            StartSegments();
            Assert.Equal("Developer", Unnamed<EditText>().Single().Text);
            // Spinner row 0 stands for no choice, and row n maps to choice id n of its question.
            // The null answer leaves the first spinner at 0, and choice 32 puts the second at row
            // 2.
            Assert.Equal(new[] { 0, 2 }, Unnamed<Spinner>().Select(s => s.SelectedItemPosition));

            Do("tap BtnNext");
            Assert.Equal(new[] { "Please answer all the questions." }, Host.Toasts);

            Do("choose 0 1");
            // Row 1 of the first spinner is choice 21, as the saved answers below show.
            Do("tap BtnNext");
            Assert.True(Host.WaitFor(() => Host.Current is BrandActivity));
            Assert.Equal(new Dictionary<int, string> { [1] = "Developer", [2] = "21", [3] = "32" }, server.GetSegmentAnswers(EventId, 1001));
            // An update count of 0 means no dialogue 5 was left for the event after the save.
            Assert.Equal(0, SQLClient.getInstance().UpdateDialogue(new Dialogue { NotificationId = 5 }, EventId));
        }

        [Fact]
        public void SegmentAnswersNeedTextAndAChoiceAndMapSpinnerRowsToChoices()
        {
            StartSegments();
            Do("choose 0 3");
            // Filling with no text clears the free-text answer, so this first Next is refused.
            Do("fill 0");
            Do("tap BtnNext");
            Do("fill 0 QA");
            // Row 0 is no choice, so the second Next is refused too, which makes two toasts in
            // all.
            Do("choose 1 0");
            Do("tap BtnNext");
            Assert.Equal(2, Host.Toasts.Count(t => t == "Please answer all the questions."));

            Do("choose 1 1");
            Do("tap BtnNext");
            Assert.True(Host.WaitFor(() => Host.Current is BrandActivity));
            Assert.Equal(new Dictionary<int, string> { [1] = "QA", [2] = "23", [3] = "31" }, server.GetSegmentAnswers(EventId, 1001));
        }

        [Fact]
        public void SegmentsOpenAddEventWhenAskedAndOfferRetryOnAServerFailure()
        {
            ResetSegmentAnswers();
            // Host.Start passes only string extras, so the activity is started directly to pass
            // the boolean goToAddEventActivity extra.
            Host.OnUi(() => Application.Context.StartActivity(new Intent(Application.Context, typeof(SegmentActivity)).PutExtra("goToAddEventActivity", true)), 1000);
            Assert.True(Host.WaitFor(() => Unnamed<Spinner>().Count == 2));
            Do("choose 0 1");
            Do("tap BtnNext");
            Assert.True(Host.WaitFor(() => Host.Current is AddEventActivity));

            Host.Reset();
            // With the event removed on the server, opening the segments is expected to fail and
            // offer Retry or Cancel; finally restores the event for the later tests.
            server.RemoveEvent(EventId);
            try
            {
                Host.Start("SegmentActivity");
                Assert.True(Host.WaitFor(() => Host.TopDialog is AlertDialog));
                Assert.Contains("\"Something went wrong.\" [positive: Retry] [negative: Cancel]", Host.TopDialog.Describe());
                Do("button negative");
                Assert.Null(Host.Current);
            }
            finally
            {
                server.RestoreEvent(EventId);
            }
        }

        /// <summary>
        /// Switches the signed-in account by writing the token and event id under the current app
        /// id's keys in secure storage, without going through any sign-in screen.
        /// </summary>
        static void SignIn(string token, int eventId)
        {
            var storage = AndroidSecureStorage.GetInstance();
            var appId = storage.GetCurrentAppId().Result;
            storage.SetString(AndroidSecureStorage.GetFormattedAppString(appId, "AuthToken"), token).Wait();
            storage.SetString(AndroidSecureStorage.GetFormattedAppString(appId, "GlobalEventId"), eventId.ToString()).Wait();
        }

        [Fact]
        public void RemoveAccountClosesOnCrossAndCancelAndOnConfirmClearsEverythingAndCallsTheProfileListBack()
        {
            SignIn("open-token-8d41e7c2", 502);
            // Schedules a reminder so the test can check that confirming the removal cancels it.
            Host.OnUi(() => RemindersHelperClass.AddReminder(Application.Context, 0, DateTime.Now.AddDays(1), "Keynote", 777, "Program"));
            Host.Start("ProfileListActivity");
            // Both close controls must dismiss the popup without clearing the participant on the
            // server.
            foreach (var close in new[] { "txtCrossIcon", "txtCancelRemoveAccount" })
            {
                Do("show UserDeletionConfirmationPopUpFragment");
                Do("tap " + close);
                Assert.Null(Host.TopDialog);
            }
            Assert.False(server.IsParticipantCleared(2001));

            Do("show UserDeletionConfirmationPopUpFragment");
            Do("tap txtConfirmRemoveAccount");
            Assert.True(Host.WaitFor(() => View<TextView>("deleteOkBtn") != null));
            Assert.True(server.IsParticipantCleared(2001));
            Assert.Empty(AlarmManager.Scheduled);
            Assert.Contains(Host.Broadcasts, b => b.Action == "com.renledexevent.killpip");
            Assert.Contains("ChatStartMessage ChatStopMessage", Xamarin.Forms.MessagingCenter.Sent);
            Assert.Null(AndroidSecureStorage.GetInstance().GetString(AndroidSecureStorage.GetFormattedAppString(7, "AuthToken")).Result);
            // A participant id of 0 shows that the stored participant was reset.
            Assert.Equal(0, SQLClient.getInstance().GetParticipantInformation().participantId);
            ServerFixture.Start();
            // Fetches the seed participant again, because the removal reset the local participant
            // that later tests rely on.
            Host.OnUi(() => APIClient.getInstance().GetParticipantInfo(server.Seed.AuthToken, EventId).Wait());
        }

        [Fact]
        public void AccountDeletedOkOpensSplashOrForALauncherTheWelcomeScreenOnAClearedTask()
        {
            Host.Start("ProfileListActivity");
            Do("show AccountDeletedPopupFragment");
            Do("tap deleteOkBtn");
            // With no launcher apps stored, OK is expected to leave only the splash screen on a
            // cleared back stack.
            Assert.Equal(new[] { "SplashActivity" }, Host.BackStack.Select(a => a.GetType().Name));

            // Adds one app to the launcher database in the app's files folder; with an app listed,
            // OK is expected to open the welcome screen instead.
            var launcher = new SQLite.SQLiteConnection(System.IO.Path.Combine(Application.Context.FilesDir.AbsolutePath, "Launcher.db3"));
            launcher.Insert(new Core.Model.MyAppsModel(7, "Nordic Tech Summit 2030", "enc-7", ""));
            try
            {
                // The back stack now holds only the splash screen, so the profile list is opened
                // again by command.
                Do("open ProfileListActivity");
                Do("show AccountDeletedPopupFragment");
                Do("tap deleteOkBtn");
                Assert.Equal(new[] { "WelcomeActivity" }, Host.BackStack.Select(a => a.GetType().Name));
            }
            finally
            {
                // Empties the launcher table and closes the connection, so later tests again see
                // no launcher apps.
                launcher.DeleteAll<Core.Model.MyAppsModel>();
                launcher.Close();
            }
        }
    }
}
