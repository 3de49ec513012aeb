// Stand-in for UserStateManagement.Standard (client library of the user-state service): the app's side of the state.
using System.Collections.Generic;
using UserStateManagement.Standard.Model;

namespace UserStateManagement.Standard.Interfaces
{
    public interface IUserStateLocalDB
    {
        /// <summary>The state to post: the entities the app holds for the event.</summary>
        List<UserStateEntity> GetStateEntities(int eventId);

        /// <summary>Stores the state fetched from the server, which replaces the app's.</summary>
        void SaveStateEntities(List<UserStateEntity> entities, int eventId);
    }
}
