/*
 * Schedules wake-up alarms that open ProgramListingActivity at a session, with one alarm for each
 * program id. It keeps the scheduled ids as a comma-separated list in the "ProgramReminders"
 * preferences, so that CancelAllReminder can find them later. AddReminder and CancelReminder build
 * the PendingIntent the same way, with the program id as request code and the same ReminderIntent,
 * and that is what lets a cancel match the alarm that was set. The same file also holds a
 * came-from-reminder flag for each session.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;

namespace EventApp.HelperClasses
{
    /// <summary>
    /// Reminders of the participant's sessions: an alarm shortly before the start that opens the programme
    /// at the session. An alarm is known by its session's id.
    /// </summary>
    public static class RemindersHelperClass
    {
        /// <summary>Minutes before the start that a reminder goes off.</summary>
        public const int ReminderMinutes = 10;
        const string PreferencesName = "ProgramReminders";
        const string ScheduledKey = "Scheduled";

        public static void AddReminder(Context context, int index, DateTime startDate, string title, int programId, string reminderType)
        {
            // For a session starting at 14:00 the alarm goes off at 13:50; once 13:50 has passed,
            // nothing is scheduled or recorded.
            var triggerAt = startDate.AddMinutes(-ReminderMinutes);
            if (triggerAt <= DateTime.Now)
                return;
            var intent = ReminderIntent(context, programId);
            intent.PutExtra("Title", title);
            var alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);
            // startDate is read as device-local time and converted to epoch milliseconds, as
            // RtcWakeup expects; UpdateCurrent replaces the Title extra of an earlier alarm for
            // the same session.
            alarmManager.Set(AlarmType.RtcWakeup, new DateTimeOffset(DateTime.SpecifyKind(triggerAt, DateTimeKind.Local)).ToUnixTimeMilliseconds(),
                PendingIntent.GetActivity(context, programId, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable));
            // Distinct keeps an id only once when a session's reminder is set again.
            SaveScheduled(GetScheduled().Append(programId.ToString()).Distinct().ToArray());
        }

        public static void CancelReminder(Context context, int programId)
        {
            var alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);
            // Extras take no part in PendingIntent matching, so this intent without Title still
            // matches the alarm's.
            alarmManager.Cancel(PendingIntent.GetActivity(context, programId, ReminderIntent(context, programId), PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable));
            // The id leaves the list even when no alarm had been set for it.
            SaveScheduled(GetScheduled().Where(x => x != programId.ToString()).ToArray());
        }

        public static void CancelAllReminder(Context context)
        {
            // GetScheduled returns a new array, so CancelReminder rewriting the stored list
            // doesn't disturb this loop.
            foreach (var programId in GetScheduled())
            {
                CancelReminder(context, Convert.ToInt32(programId));
            }
        }

        /// <summary>Marks that the programme was opened from the session's reminder, until its details have opened.</summary>
        public static void SetCameFromReminder(int programId, bool cameFromReminder)
        {
            Preferences().Edit().PutBoolean("CameFromReminder_" + programId, cameFromReminder).Commit();
        }

        public static bool GetCameFromReminder(int programId)
        {
            return Preferences().GetBoolean("CameFromReminder_" + programId, false);
        }

        /// <summary>Opens the programme, its tabs shown, at the session.</summary>
        static Intent ReminderIntent(Context context, int programId)
        {
            var intent = new Intent(context, typeof(ProgramListingActivity));
            intent.PutExtra("ProgramId", programId.ToString());
            intent.PutExtra("CameFromReminder", "true");
            intent.PutExtra("EnableProgram", "true");
            return intent;
        }

        static string[] GetScheduled()
        {
            var scheduled = Preferences().GetString(ScheduledKey, "");
            // An empty stored value gives an empty array rather than one empty id.
            return scheduled.Split(',', StringSplitOptions.RemoveEmptyEntries);
        }

        static void SaveScheduled(string[] programIds)
        {
            Preferences().Edit().PutString(ScheduledKey, string.Join(",", programIds)).Commit();
        }

        static ISharedPreferences Preferences()
        {
            return Application.Context.GetSharedPreferences(PreferencesName, FileCreationMode.Private);
        }
    }
}
