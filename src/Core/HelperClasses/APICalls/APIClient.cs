using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using EventApp.Core.Model;
using EventApp.HelperClasses;
using EventApp.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EventApp.Core.HelperClasses.APICalls
{
    /// <summary>
    /// Calls the event service with the participant's token and stores what it gets through SQLClient.
    /// The fetches answer "success", "failed" (refused or not found), "retry" (no answer or a server
    /// error) or "removed" (the event was deleted on the server). Callers block on .Result on the UI
    /// thread, so nothing here resumes on the caller's context.
    /// </summary>
    public class APIClient
    {
        static APIClient instance;
        static readonly object instanceLock = new object();
        static string baseUrl;
        readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>
        /// The event service's address; a missing closing "/" is added.
        /// </summary>
        public static string BaseUrl
        {
            get { return baseUrl; }
            set { baseUrl = value != null && !value.EndsWith("/") ? value + "/" : value; }
        }

        /// <summary>
        /// The user-state service, which the event service hosts.
        /// </summary>
        public static string UserStateUrl => BaseUrl + "userstate/";

        public static APIClient getInstance()
        {
            lock (instanceLock)
            {
                if (instance == null)
                {
                    instance = new APIClient();
                }
                return instance;
            }
        }

        private APIClient()
        {
        }

        /// <summary>
        /// Loads the event (found by its code, else by eventId, else the stored event) and its live stream.
        /// </summary>
        public async Task<string> GetCurrentInstanceInformation(string authToken, string eventCode, string eventId)
        {
            var query = !string.IsNullOrEmpty(eventCode) ? "code=" + Uri.EscapeDataString(eventCode)
                : "eventId=" + (string.IsNullOrEmpty(eventId) ? await GetStoredEventId().ConfigureAwait(false) : Convert.ToInt32(eventId));
            return await Fetch("api/events/current?" + query, authToken, json =>
            {
                var menuEvent = json["Event"].ToObject<MenuEvents>();
                SQLClient.getInstance().SaveMenuEvents(new List<MenuEvents> { menuEvent }, menuEvent.eventId);
                SQLClient.getInstance().SaveLiveStreaming(json["LiveStreaming"].ToObject<List<LiveStreaming>>(), menuEvent.eventId);
            }).ConfigureAwait(false);
        }

        public Task<string> GetParticipantInfo(string authToken, int eventId)
        {
            return Fetch(EventPath(eventId, "participant"), authToken, json =>
                SQLClient.getInstance().SaveParticipantInformation(json.ToObject<ParticipantInfo>()));
        }

        /// <summary>
        /// Loads the programme of the kind programType names ("AllProgram": every session of the event)
        /// with its tracks, tags, media and information links.
        /// </summary>
        public Task<string> GetPrograms(string authToken, int eventId, string programType = "AllProgram")
        {
            return Fetch(EventPath(eventId, "programs?type=" + Uri.EscapeDataString(programType)), authToken, json =>
            {
                var db = SQLClient.getInstance();
                db.SavePrograms(json["Programs"].ToObject<List<Programs>>(), eventId);
                db.SaveProgramTrack(json["ProgramTrack"].ToObject<List<ProgramTrack>>(), eventId);
                db.SaveApplicationInstanceTags(json["ApplicationInstanceTags"].ToObject<List<ApplicationInstanceTags>>(), eventId);
                db.SaveProgramTags(json["ProgramTags"].ToObject<List<ProgramTags>>(), eventId);
                db.SaveProgramMedia(json["ProgramMedia"].ToObject<List<ProgramMedia>>(), eventId);
                db.SaveProgramCustomCategories(json["ProgramCustomCategories"].ToObject<List<ProgramCustomCategories>>(), eventId);
                db.UpdateProgramDatetime(eventId, DateTime.Now.ToUniversalTime());
            });
        }

        /// <summary>
        /// Loads the information items and folders with their media, linked sessions and pinned folders.
        /// </summary>
        public Task<string> GetCustomCategories(string authToken, int eventId)
        {
            return Fetch(EventPath(eventId, "customcategories"), authToken, json =>
            {
                var db = SQLClient.getInstance();
                db.SaveCustomCategories(json["CustomCategories"].ToObject<List<CustomCategories>>(), eventId);
                db.SaveCustomCategoryMedias(json["CustomCategoryMedias"].ToObject<List<CustomCategoryMedias>>(), eventId);
                db.SaveLinkedPrograms(json["LinkedPrograms"].ToObject<List<LinkedPrograms>>(), eventId);
                db.SavePinnedFolder(json["PinnedFolder"].ToObject<List<PinnedFolder>>(), eventId);
                db.UpdateCustomCategoryDatetime(eventId, DateTime.Now.ToUniversalTime());
            });
        }

        public Task<string> GetParticipants(string authToken, int eventId)
        {
            return Fetch(EventPath(eventId, "participants"), authToken, json =>
                SQLClient.getInstance().SaveParticipants(json.ToObject<List<Participants>>(), eventId));
        }

        /// <summary>
        /// Loads the participant's own information rows. The refresh time is kept in local time, as
        /// MyInformationActivity compares it with DateTime.Now.
        /// </summary>
        public Task<string> GetMyInformation(string authToken, int eventId)
        {
            return Fetch(EventPath(eventId, "myinformation"), authToken, json =>
            {
                SQLClient.getInstance().SaveMyInformation(json.ToObject<List<MyInformation>>(), eventId);
                SQLClient.getInstance().UpdateMyInformationDatetime(eventId, DateTime.Now);
            });
        }

        /// <summary>
        /// The participant's ticket for the stored event; the caller downloads its image and stores it.
        /// Throws when the server gives none.
        /// </summary>
        public async Task<MyTicket> GetMyTicketInformation(string authToken)
        {
            var eventId = await GetStoredEventId().ConfigureAwait(false);
            var json = await GetJson(EventPath(eventId, "ticket"), authToken).ConfigureAwait(false);
            var ticket = json.ToObject<MyTicket>();
            ticket.EventId = eventId;
            return ticket;
        }

        /// <summary>
        /// The stored event's segment questions with the participant's saved answers. Throws when the
        /// server gives none.
        /// </summary>
        public async Task<ParticipantSegment> GetParticipantSegmentQuestions(string authToken)
        {
            var eventId = await GetStoredEventId().ConfigureAwait(false);
            var json = await GetJson(EventPath(eventId, "segments"), authToken).ConfigureAwait(false);
            return json.ToObject<ParticipantSegment>();
        }

        /// <summary>
        /// Saves the answers on the server; false when it did not take them.
        /// </summary>
        public async Task<bool> SaveSegmentResponse(string authToken, List<SegmentResponse> segmentResponses)
        {
            var eventId = await GetStoredEventId().ConfigureAwait(false);
            var reply = await PostJson(EventPath(eventId, "segments"), authToken, segmentResponses).ConfigureAwait(false);
            return reply != null && (bool?)reply["Success"] == true;
        }

        /// <summary>
        /// Asks the server to delete the participant's data; Success is false when it did not.
        /// </summary>
        public async Task<ClearParticipantDataResponse> ClearParticipantData(string authToken)
        {
            var eventId = await GetStoredEventId().ConfigureAwait(false);
            var reply = await PostJson(EventPath(eventId, "cleardata"), authToken, new object()).ConfigureAwait(false);
            return reply?.ToObject<ClearParticipantDataResponse>() ?? new ClearParticipantDataResponse { Success = false };
        }

        /// <summary>
        /// The event id saved at sign-in for the current app, 0 when none is saved.
        /// </summary>
        internal static async Task<int> GetStoredEventId()
        {
            var storage = AndroidSecureStorage.GetInstance();
            var appId = await storage.GetCurrentAppId().ConfigureAwait(false);
            var eventId = await storage.GetString(AndroidSecureStorage.GetFormattedAppString(appId, "GlobalEventId")).ConfigureAwait(false);
            return Convert.ToInt32(eventId);
        }

        /// <summary>
        /// Sends an authorised request to a path under BaseUrl.
        /// </summary>
        internal Task<HttpResponseMessage> Send(HttpMethod method, string path, string authToken, object body)
        {
            var request = new HttpRequestMessage(method, BaseUrl + path);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authToken ?? "");
            if (body != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            }
            return client.SendAsync(request);
        }

        static string EventPath(int eventId, string name)
        {
            return "api/events/" + eventId + "/" + name;
        }

        async Task<string> Fetch(string path, string authToken, Action<JToken> store)
        {
            try
            {
                using (var response = await Send(HttpMethod.Get, path, authToken, null).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        return response.StatusCode == HttpStatusCode.Gone ? "removed" : (int)response.StatusCode >= 500 ? "retry" : "failed";
                    }
                    store(JToken.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false)));
                    return "success";
                }
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                Logger.PrintErrorMessage("APIClient " + path + ": " + ex.Message);
                return "retry";
            }
            catch (Exception ex)
            {
                Logger.PrintErrorMessage("APIClient " + path + ": " + ex.Message);
                return "failed";
            }
        }

        async Task<JToken> GetJson(string path, string authToken)
        {
            using (var response = await Send(HttpMethod.Get, path, authToken, null).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                return JToken.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            }
        }

        /// <summary>
        /// Posts the body and gives the server's answer, or null when it refused or could not be reached.
        /// </summary>
        async Task<JToken> PostJson(string path, string authToken, object body)
        {
            try
            {
                using (var response = await Send(HttpMethod.Post, path, authToken, body).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        return null;
                    }
                    return JToken.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                }
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException || ex is JsonException)
            {
                Logger.PrintErrorMessage("APIClient " + path + ": " + ex.Message);
                return null;
            }
        }
    }
}
