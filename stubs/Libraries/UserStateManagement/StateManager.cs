// Stand-in for UserStateManagement.Standard (client library of the user-state service): the HTTP client of the service.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UserStateManagement.Standard.Interfaces;
using UserStateManagement.Standard.Model;

namespace UserStateManagement.Standard.Helpers
{
    /// <summary>
    /// Syncs a participant's state with BaseUrl + "events/{eventId}/state" (GET and POST, token as a bearer,
    /// key as X-Api-Key). Failures come back as false rather than exceptions.
    /// </summary>
    public class StateManager : IUserStateManagement
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly StateManagerParams stateParams;

        public StateManager(StateManagerParams stateParams)
        {
            this.stateParams = stateParams;
        }

        public async Task<bool> GetStateEntityFromServer(string authToken, int eventId)
        {
            try
            {
                using (var response = await client.SendAsync(Request(HttpMethod.Get, authToken, eventId)).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode)
                        return false;
                    var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    stateParams.LocalDB.SaveStateEntities(JsonConvert.DeserializeObject<List<UserStateEntity>>(json) ?? new List<UserStateEntity>(), eventId);
                    return true;
                }
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException || ex is JsonException)
            {
                return false;
            }
        }

        public async Task<bool> PostStateEntityToServer(string authToken, int eventId)
        {
            try
            {
                var request = Request(HttpMethod.Post, authToken, eventId);
                request.Content = new StringContent(JsonConvert.SerializeObject(stateParams.LocalDB.GetStateEntities(eventId)), Encoding.UTF8, "application/json");
                using (var response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    return response.IsSuccessStatusCode;
                }
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                return false;
            }
        }

        HttpRequestMessage Request(HttpMethod method, string authToken, int eventId)
        {
            var request = new HttpRequestMessage(method, stateParams.BaseUrl + "events/" + eventId + "/state");
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authToken ?? "");
            request.Headers.Add("X-Api-Key", stateParams.ApiKey ?? "");
            return request;
        }
    }
}
