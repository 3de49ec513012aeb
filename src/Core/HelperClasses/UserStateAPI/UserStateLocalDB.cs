using System.Collections.Generic;
using System.Linq;
using UserStateManagement.Standard.Enums;
using UserStateManagement.Standard.Interfaces;
using UserStateManagement.Standard.Model;

namespace EventApp.Core.HelperClasses.UserStateAPI
{
    /// <summary>
    /// The app's side of the user state: the participant's favourite sessions, kept in the MyProgram flag
    /// of Programs.
    /// </summary>
    public class UserStateLocalDB : IUserStateLocalDB
    {
        public List<UserStateEntity> GetStateEntities(int eventId)
        {
            return SQLClient.getInstance().GetMyProgramList(eventId)
                .Select(x => new UserStateEntity { EntityType = StateEntityType.Program, EntityId = x.programItemId, IsActive = true })
                .ToList();
        }

        /// <summary>
        /// The server's favourites replace the stored ones: sessions it leaves out lose the flag.
        /// </summary>
        public void SaveStateEntities(List<UserStateEntity> entities, int eventId)
        {
            var favourites = entities.Where(x => x.EntityType == StateEntityType.Program && x.IsActive).Select(x => x.EntityId).ToList();
            foreach (var program in SQLClient.getInstance().GetMyProgramList(eventId).Where(x => !favourites.Contains(x.programItemId)))
            {
                SQLClient.getInstance().SetMyProgram(program.programItemId, 0, eventId);
            }
            foreach (var programId in favourites)
            {
                SQLClient.getInstance().SetMyProgram(programId, 1, eventId);
            }
        }
    }
}
