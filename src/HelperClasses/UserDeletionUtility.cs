using System;
using System.Threading.Tasks;

namespace EventApp.HelperClasses
{
    /// <summary>Removes the signed-in participant's data from the device once the server has deleted it.</summary>
    public class UserDeletionUtility
    {
        /// <summary>
        /// Deletes the stored event, the participant, brands and dialogues, and the app's sign-in (token,
        /// event id and code); false when that failed.
        /// </summary>
        public async Task<bool> DeleteUserData()
        {
            try
            {
                var storage = AndroidSecureStorage.GetInstance();
                int appId = await storage.GetCurrentAppId();
                int eventId = Convert.ToInt32(await storage.GetString(AndroidSecureStorage.GetFormattedAppString(appId, "GlobalEventId")));
                var db = SQLClient.getInstance();
                db.deleteEvent(eventId);
                db.DeleteAllDialogues();
                db.deleteAllBrand();
                db.DeleteParticipantInformation();
                foreach (var key in new[] { "AuthToken", "GlobalEventId", "GlobalEventCode" })
                {
                    await storage.SetString(AndroidSecureStorage.GetFormattedAppString(appId, key), null);
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.PrintErrorMessage("DeleteUserData: " + ex.Message);
                return false;
            }
        }
    }
}
