// Stand-in for the event backend's database: the seed of data/event.json plus what is posted, in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace EventServer
{
    /// <summary>One account: the participant and event that a token stands for.</summary>
    sealed class Account
    {
        public int ParticipantId;
        public int EventId;
    }

    /// <summary>
    /// The seed sections keyed by the app's table names, and the state participants post. Members that
    /// touch posted state lock on the store, since requests arrive on several threads.
    /// </summary>
    sealed class EventStore
    {
        readonly JObject seed;
        readonly HashSet<int> removedEvents = new HashSet<int>();
        readonly HashSet<int> clearedParticipants = new HashSet<int>();
        readonly Dictionary<(int, int), JArray> userStates = new Dictionary<(int, int), JArray>();
        readonly Dictionary<(int, int), Dictionary<int, JToken>> segmentAnswers = new Dictionary<(int, int), Dictionary<int, JToken>>();
        readonly List<JObject> analytics = new List<JObject>();

        public EventStore(string seedFile)
        {
            seed = JObject.Parse(File.ReadAllText(seedFile));
            foreach (var e in Section("Events").Where(e => (bool?)e["Removed"] == true))
                removedEvents.Add((int)e["eventId"]);
            foreach (var s in Section("UserState"))
                userStates[((int)s["eventId"], (int)s["participantId"])] = (JArray)s["Entities"].DeepClone();
        }

        public SeedInfo Seed()
        {
            var a = (JObject)seed["Accounts"][0];
            var ev = Event((int)a["EventId"]);
            return new SeedInfo
            {
                AppId = (string)a["AppId"],
                AuthToken = (string)a["AuthToken"],
                EventId = (int)a["EventId"],
                EventCode = (string)ev["Code"],
                ParticipantId = (int)a["ParticipantId"]
            };
        }

        public Account FindAccount(string token)
        {
            var a = Section("Accounts").FirstOrDefault(x => !string.IsNullOrEmpty(token) && (string)x["AuthToken"] == token);
            return a == null ? null : new Account { ParticipantId = (int)a["ParticipantId"], EventId = (int)a["EventId"] };
        }

        public JObject Event(int eventId) => Section("Events").FirstOrDefault(e => (int)e["eventId"] == eventId);

        public JObject EventByCode(string code) =>
            Section("Events").FirstOrDefault(e => string.Equals((string)e["Code"], code, StringComparison.OrdinalIgnoreCase));

        public bool IsRemoved(int eventId) { lock (this) return removedEvents.Contains(eventId); }

        public void SetRemoved(int eventId, bool removed)
        {
            lock (this)
            {
                if (removed) removedEvents.Add(eventId); else removedEvents.Remove(eventId);
            }
        }

        /// <summary>Copies of the rows of one seed section whose eventColumn equals eventId.</summary>
        public JArray Rows(string section, int eventId, string eventColumn = "eventId") =>
            new JArray(Section(section).Where(x => (int?)x[eventColumn] == eventId).Select(x => x.DeepClone()));

        public JObject Row(string section, Func<JObject, bool> match) => (JObject)Section(section).FirstOrDefault(match)?.DeepClone();

        /// <summary>The event's questions with the participant's saved answers filled in.</summary>
        public JObject Segments(int eventId, int participantId)
        {
            lock (this)
            {
                var result = Row("ParticipantSegment", x => (int)x["eventId"] == eventId);
                if (result == null) return null;
                segmentAnswers.TryGetValue((eventId, participantId), out var answers);
                foreach (JObject s in result["Segments"])
                {
                    if (answers == null || !answers.TryGetValue((int)s["Id"], out var value)) continue;
                    if ((string)s["Type"] == "FreeText") s["Value"] = value.DeepClone();
                    else s["SelectedChoice"] = value.Type == JTokenType.Null ? 0 : Convert.ToInt32(((JValue)value).Value);
                }
                return result;
            }
        }

        /// <summary>Keeps the answers when every id names one of the event's questions.</summary>
        public bool SaveSegmentAnswers(int eventId, int participantId, JArray responses)
        {
            lock (this)
            {
                var ids = Row("ParticipantSegment", x => (int)x["eventId"] == eventId)?["Segments"].Select(s => (int)s["Id"]).ToList();
                if (ids == null || responses.Any(r => !ids.Contains((int)r["Id"]))) return false;
                if (!segmentAnswers.TryGetValue((eventId, participantId), out var answers))
                    segmentAnswers[(eventId, participantId)] = answers = new Dictionary<int, JToken>();
                foreach (var r in responses) answers[(int)r["Id"]] = r["Value"]?.DeepClone() ?? JValue.CreateNull();
                return true;
            }
        }

        public IReadOnlyDictionary<int, string> SegmentAnswers(int eventId, int participantId)
        {
            lock (this)
            {
                return segmentAnswers.TryGetValue((eventId, participantId), out var a)
                    ? a.ToDictionary(x => x.Key, x => (string)x.Value)
                    : new Dictionary<int, string>();
            }
        }

        public JArray UserState(int eventId, int participantId)
        {
            lock (this) return userStates.TryGetValue((eventId, participantId), out var s) ? (JArray)s.DeepClone() : new JArray();
        }

        public void SaveUserState(int eventId, int participantId, JArray entities)
        {
            lock (this) userStates[(eventId, participantId)] = entities;
        }

        /// <summary>Forgets what the participant posted and marks the participant cleared.</summary>
        public void ClearParticipant(int participantId)
        {
            lock (this)
            {
                clearedParticipants.Add(participantId);
                foreach (var key in userStates.Keys.Where(k => k.Item2 == participantId).ToList()) userStates.Remove(key);
                foreach (var key in segmentAnswers.Keys.Where(k => k.Item2 == participantId).ToList()) segmentAnswers.Remove(key);
            }
        }

        public bool IsCleared(int participantId) { lock (this) return clearedParticipants.Contains(participantId); }

        public void AddAnalytics(int eventId, int participantId, JArray records)
        {
            lock (this)
            {
                foreach (JObject r in records.OfType<JObject>())
                {
                    r["EventId"] = eventId;
                    r["ParticipantId"] = participantId;
                    analytics.Add(r);
                }
            }
        }

        IEnumerable<JObject> Section(string name) => (seed[name] as JArray)?.OfType<JObject>() ?? Enumerable.Empty<JObject>();
    }
}
