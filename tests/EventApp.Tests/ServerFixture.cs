using System;
using EventApp.Core.HelperClasses.APICalls;
using EventApp.HelperClasses;
using EventServer;

namespace EventApp.Tests
{
    /// <summary>
    /// One EventServer replacement for the whole test run, the app pointed at it and the seed
    /// participant signed in as the sign-in screens would leave it in secure storage.
    /// </summary>
    public static class ServerFixture
    {
        static readonly object gate = new object();
        static EventServerApp server;

        /// <summary>Starts the server on first use and signs the seed participant in again on every call.</summary>
        public static EventServerApp Start()
        {
            lock (gate)
            {
                TestHost.EnsureDevice();
                if (server == null)
                {
                    server = EventServerApp.Start();
                    AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Dispose();
                }
                APIClient.BaseUrl = server.BaseUrl;
                SignIn(server.Seed);
                return server;
            }
        }

        static void SignIn(SeedInfo seed)
        {
            var storage = AndroidSecureStorage.GetInstance();
            var appId = Convert.ToInt32(seed.AppId);
            storage.SetString(AndroidSecureStorage.CurrentAppIdKey, seed.AppId).Wait();
            storage.SetString(AndroidSecureStorage.GetFormattedAppString(appId, "AuthToken"), seed.AuthToken).Wait();
            storage.SetString(AndroidSecureStorage.GetFormattedAppString(appId, "GlobalEventId"), seed.EventId.ToString()).Wait();
            storage.SetString(AndroidSecureStorage.GetFormattedAppString(appId, "GlobalEventCode"), seed.EventCode).Wait();
        }
    }
}
