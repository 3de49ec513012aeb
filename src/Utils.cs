using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using Android.App;

namespace EventApp
{
    /// <summary>The event's theme, refresh intervals and the flags the screens share.</summary>
    public static class Utils
    {
        public static string topNavBackgroundColor = "#1F3A60";
        public static string topNavForegroundColor = "#FFFFFF";
        public static string startBackgroundColor = "#1F3A60";
        public static string startForegroundColor = "#FFFFFF";
        public static string startBackgroundImageUri = "";
        public static string authenticationMode = "Normal";

        /// <summary>Minutes before a screen fetches its data from the server again.</summary>
        public static int refreshTime = 15;
        public static int menuRefreshTime = 15;

        public static List<int> updatedInformationItemIDs = new List<int>();
        public static bool isinpicturemode;
        public static bool EnableMyProgram = true;
        public static bool EnableAddProgramToCalendar = true;
        public static bool ShowProgramsInLocalTimeZone;
        public static bool FromFireBaseDeepLink;

        static readonly HttpClient httpClient = new HttpClient();

        /// <summary>Downloads an image into the files dir as name.png and gives its path.</summary>
        public static void GetImageFormUrl(string url, string name, out string path)
        {
            path = Path.Combine(Application.Context.FilesDir.AbsolutePath, name + ".png");
            var bytes = httpClient.GetByteArrayAsync(url).ConfigureAwait(false).GetAwaiter().GetResult();
            File.WriteAllBytes(path, bytes);
        }

        /// <summary>True when the app runs as a launcher of event apps, i.e. the launcher's app list holds apps.</summary>
        public static bool IsLauncherApp()
        {
            return RenleDex.LauncherLib.DB.LauncherSQLClient.getInstance().GetMyAllApps().Count > 0;
        }

        /// <summary>The signed-in participant's id, 0 when none is stored.</summary>
        public static int GetMyParticipantId()
        {
            return SQLClient.getInstance().GetParticipantInformation().participantId;
        }

        public static string CapitalFirstLetter(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return char.ToUpper(text[0]) + text.Substring(1);
        }

        /// <summary>
        /// Makes the e-mail addresses and phone numbers (7 to 15 digits) in the HTML's text links
        /// (mailto:, tel:); tags and existing links are left as they are.
        /// </summary>
        public static string MarkPhoneAndEmails(string html)
        {
            if (string.IsNullOrEmpty(html))
                return html;
            return System.Text.RegularExpressions.Regex.Replace(html, @"<a\b.*?</a>|<[^>]*>|[^<]+", part =>
            {
                if (part.Value.StartsWith("<"))
                    return part.Value;
                return System.Text.RegularExpressions.Regex.Replace(part.Value, @"[\w.%+-]+@[\w-]+(\.[\w-]+)*\.[A-Za-z]{2,}|\+?\(?\d[\d ()-]{5,}\d", m =>
                {
                    if (m.Value.Contains("@"))
                        return "<a href=\"mailto:" + m.Value + "\">" + m.Value + "</a>";
                    var number = System.Text.RegularExpressions.Regex.Replace(m.Value, @"[^\d+]", "");
                    int digits = number.TrimStart('+').Length;
                    return digits >= 7 && digits <= 15 ? "<a href=\"tel:" + number + "\">" + m.Value + "</a>" : m.Value;
                });
            }, System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }
    }
}
