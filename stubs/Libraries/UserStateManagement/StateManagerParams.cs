// Stand-in for UserStateManagement.Standard (client library of the user-state service): what a StateManager talks to.
using UserStateManagement.Standard.Interfaces;

namespace UserStateManagement.Standard.Model
{
    public class StateManagerParams
    {
        public IUserStateLocalDB LocalDB { get; }
        /// <summary>The user-state service's address, ending with "/".</summary>
        public string BaseUrl { get; }
        public string ApiKey { get; }

        public StateManagerParams(IUserStateLocalDB localDB, string baseUrl, string apiKey)
        {
            LocalDB = localDB;
            BaseUrl = baseUrl != null && !baseUrl.EndsWith("/") ? baseUrl + "/" : baseUrl;
            ApiKey = apiKey;
        }
    }
}
