/*
 * Sends single usage records to the event service's analytics endpoint for screen appearances,
 * session views and information views. The two view methods first read the event id stored at
 * sign-in, while TrackViewAppear takes it from the caller. All three pass into Track, which adds
 * the current app id and a UTC timestamp and posts the record as a one-element array.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using EventApp.Core.Model;
using EventApp.HelperClasses;

namespace EventApp.Core.HelperClasses.APICalls
{
    /// <summary>
    /// Reports what the participant looks at to the event service. A report that cannot be sent is
    /// dropped: tracking never fails a screen.
    /// </summary>
    public class AnalyticsClient
    {
        /// <summary>
        /// One shared instance, created eagerly; the private constructor keeps any other from being
        /// made.
        /// </summary>
        public static AnalyticsClient Instance { get; } = new AnalyticsClient();

        private AnalyticsClient()
        {
        }

        /// <summary>
        /// A screen (e.g. "Program", "Information") was shown for the event.
        /// </summary>
        public Task TrackViewAppear(string viewName, int eventId, string authToken)
        {
            return Track(eventId, authToken, "View", "Appear", viewName);
        }

        public async Task TrackProgramView(int programId, string authToken)
        {
            var eventId = await APIClient.GetStoredEventId().ConfigureAwait(false);
            await Track(eventId, authToken, "Program", "View", programId.ToString()).ConfigureAwait(false);
        }

        public async Task TrackInfoView(int informationId, string authToken)
        {
            var eventId = await APIClient.GetStoredEventId().ConfigureAwait(false);
            await Track(eventId, authToken, "Information", "View", informationId.ToString()).ConfigureAwait(false);
        }

        async Task Track(int eventId, string authToken, string type, string action, string itemId)
        {
            // The app id lookup also sits inside the try, so any exception or non-success status
            // is only logged, and awaiting callers never see a failure.
            try
            {
                var appId = await AndroidSecureStorage.GetInstance().GetCurrentAppId().ConfigureAwait(false);
                var usage = new UsageData { AppId = appId, Type = type, Action = action, ItemId = itemId, DateTimeUtc = DateTime.UtcNow };
                // The response is disposed once its status is read; its body is never used.
                using (var response = await APIClient.getInstance().Send(HttpMethod.Post, "api/events/" + eventId + "/analytics", authToken, new[] { usage }).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        Logger.PrintErrorMessage("Analytics " + type + " " + itemId + ": " + (int)response.StatusCode);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.PrintErrorMessage("Analytics " + type + " " + itemId + ": " + ex.Message);
            }
        }
    }
}
