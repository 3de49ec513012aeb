// Stand-in for UserStateManagement.Standard (client library of the user-state service): the state manager's calls.
using System.Threading.Tasks;

namespace UserStateManagement.Standard.Interfaces
{
    public interface IUserStateManagement
    {
        /// <summary>Posts the local DB's state for the event; false when that failed.</summary>
        Task<bool> PostStateEntityToServer(string authToken, int eventId);
    }
}
