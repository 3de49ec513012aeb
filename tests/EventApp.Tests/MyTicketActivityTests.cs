/*
 * Drives MyTicketActivity through the host against the shared event server. The constructor
 * deletes the seed event's stored rows, so no test starts with a ticket left by another; Dispose
 * resets the host. Code and Image read the single visible code text and image source. The tests
 * cover a first online fetch that stores the ticket and is then reused offline, a stored ticket
 * still inside its refresh time, an offline start with nothing stored, and a fetch the server
 * fails.
 */
using System;
using System.Linq;
using AndroidHost;
using Android.Widget;
using Xunit;

namespace EventApp.Tests
{
    public class MyTicketActivityTests : IDisposable
    {
        readonly EventServer.EventServerApp server = ServerFixture.Start();

        public MyTicketActivityTests()
        {
            // Tests in this assembly share one database, so without this delete a ticket stored by
            // an earlier test would be shown and no fetch would run.
            SQLClient.getInstance().deleteEvent(server.Seed.EventId);
        }

        public void Dispose() => Host.Reset();

        static string Code => Host.FindVisible("my_ticket_code").OfType<TextView>().Single().Text;
        static string Image => Host.FindVisible("my_ticket_image").OfType<ImageView>().Single().ImageSource;

        [Fact]
        public void FetchesStoresAndShowsTheTicketThenServesItOffline()
        {
            Host.Start("MyTicketActivity");
            // The code is filled in only when the fetch finishes, so the test polls until it is no
            // longer empty before checking its value.
            Assert.True(Host.WaitFor(() => Code != ""));
            Assert.Equal("NTS30-1001-QX7K", Code);
            Assert.True(System.IO.File.Exists(Image));
            var stored = SQLClient.getInstance().GetMyTicket(server.Seed.EventId);
            Assert.Equal(Image, stored.TicketPath);

            // After a reset and going offline, the second start must show the stored code and
            // raise no toast, which proves it is served from the saved row and image path without
            // a fetch.
            Host.Reset();
            Host.Online = false;
            Host.Start("MyTicketActivity");
            Assert.Equal("NTS30-1001-QX7K", Code);
            Assert.Empty(Host.Toasts);
        }

        [Fact]
        public void WithinRefreshTimeShowsTheStoredTicketWithoutFetching()
        {
            // The stored row is stamped with the current time, which puts it inside the refresh
            // time, so the start shows it without fetching; its image path has no file behind it
            // and the image source stays null.
            SQLClient.getInstance().SaveMyTicket(new Core.Model.MyTicket { TicketCode = "STORED-1", TicketPath = "/missing.png" }, server.Seed.EventId);
            SQLClient.getInstance().UpdateMyTicketDatetime(server.Seed.EventId, DateTime.Now.ToUniversalTime());
            Host.Start("MyTicketActivity");
            Assert.Equal("STORED-1", Code);
            Assert.Null(Image);

            // A pull forces a fetch even though the stored ticket is fresh, and the server's code
            // then replaces the stored one.
            Host.OnUi(() => Host.FindVisible("Refresher").OfType<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>().Single().Pull());
            Assert.True(Host.WaitFor(() => Code == "NTS30-1001-QX7K"));
        }

        [Fact]
        public void OfflineWithoutAStoredTicketAsksForAConnection()
        {
            Host.Online = false;
            Host.Start("MyTicketActivity");
            // With no network and nothing stored, the start raises exactly one toast and leaves
            // the code empty; each pull raises the same toast again, giving two after one pull.
            Assert.Equal(new[] { "Internet connection required" }, Host.Toasts);
            Assert.Equal("", Code);

            Host.OnUi(() => Host.FindVisible("Refresher").OfType<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>().Single().Pull());
            Assert.Equal(2, Host.Toasts.Count(t => t == "Internet connection required"));
        }

        [Fact]
        public void AFailedFetchShowsTheServiceError()
        {
            // Removing the event makes the server fail the fetch; the finally block restores it
            // because every test in the run shares this server.
            server.RemoveEvent(server.Seed.EventId);
            try
            {
                Host.Start("MyTicketActivity");
                Assert.True(Host.WaitFor(() => Host.Toasts.Contains("Something went wrong. Please try again.")));
                Assert.Equal("", Code);
            }
            finally
            {
                server.RestoreEvent(server.Seed.EventId);
            }
        }
    }
}
