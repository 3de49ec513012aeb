/*
 * Declares data shapes for events, policies, gamification, tickets, program questions, surveys and
 * usage tracking, used both as SQLite-net tables and as Newtonsoft JSON payloads. Attributes
 * decide where each property goes: [Ignore] keeps it out of the table, [JsonIgnore] keeps it out
 * of JSON, and [JsonProperty] fixes its JSON name. SQLiteNetExtensions relationships chain stored
 * rows: an EventLeaderboard owns one MyGamificationRank and many LeaderboardParticipant rows, the
 * rank owns ParticipantGamificationPoint rows, and a ProgramQuestion owns its options. Each child
 * points back through a foreign key, and several types expose an enum view over a stored int.
 */
using System;
using Newtonsoft.Json;
using SQLite;
using System.Collections.Generic;
using SQLiteNetExtensions.Attributes;

namespace EventApp.Core.Model
{
    public class WebAccessModel
    {
        public string GUID { get; set; }

        public string WebAccessModule { get; set; }

        public int EventId { get; set; }

        public string EventCode { get; set; }

        public int? EntityId { get; set; }
    }

    public class PrivacyPolicyType
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Carries both the nested PrivacyPolicyType and its id; nothing here keeps PrivacyPolicyTypeId
    /// equal to PrivacyPolicyType.Id.
    /// </summary>
    public class CurrentPolicy
    {
        public int Id { get; set; }
        public PrivacyPolicyType PrivacyPolicyType { get; set; }
        public int PrivacyPolicyTypeId { get; set; }
        public DateTime Date { get; set; }
        public string PolicyText { get; set; }
        public string PolicyVersion { get; set; }
    }

    public class PolicyId
    {
        /// <summary>
        /// The lower-case property name is used as is for the JSON key, giving "policyId".
        /// </summary>
        public int policyId { get; set; }
    }

    public class EventGamificationRule
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int RuleId { get; set; }
        public int EventId { get; set; }
        /// <summary>
        /// A read-only enum view of RuleId. The getter casts the stored int and the empty setter
        /// discards assignments, so RuleId is the only value stored or serialized; [Ignore,
        /// JsonIgnore] keeps this property out of both the table and JSON.
        /// </summary>
        [Ignore, JsonIgnore]
        public GamificationRule Rule
        {
            get => (GamificationRule)RuleId;
            set
            { }
        }

        public string RuleName { get; set; }
        public int Points { get; set; }
        public string Frequency { get; set; }
    }

    public class GamificationRuleResponse
    {
        public bool Success { get; set; }

        /// <summary>
        /// Maps the JSON key "participantpoints" onto GamificationPoint.
        /// </summary>
        [JsonProperty("participantpoints")]
        public ParticipantGamificationPoint GamificationPoint { get; set; }
    }

    public class PostGamificationRule
    {
        public string gamificationRuleId { get; set; }
        public string itemId { get; set; }
        /// <summary>
        /// Both ids are strings here, although ParticipantGamificationPoint stores RuleId as an
        /// int.
        /// </summary>
        public PostGamificationRule(string ruleId, string itemId)
        {
            gamificationRuleId = ruleId;
            this.itemId = itemId;
        }
    }

    public class LeaderboardParticipant
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        public int ParticipantId { get; set; }
        public int Rank { get; set; }
        public int Points { get; set; }
        /// <summary>
        /// Links each row to an EventLeaderboard by event id, so the leaderboard's cascading
        /// OneToMany can load and save these rows with it.
        /// </summary>
        [ForeignKey(typeof(EventLeaderboard))]
        public int EventId { get; set; }

        /// <summary>
        /// The name and profile fields are neither stored in the table nor read from JSON, so after
        /// loading or deserializing they stay null until code sets them.
        /// </summary>
        [Ignore, JsonIgnore]
        public string FirstName { get; set; }
        [Ignore, JsonIgnore]
        public string LastName { get; set; }
        [Ignore, JsonIgnore]
        public string IconUrl { get; set; }
        [Ignore, JsonIgnore]
        public string Company { get; set; }
        [Ignore, JsonIgnore]
        public string Title { get; set; }
    }

    public class MyAppsModel
    {
        public int? Id { get; set; }
        public string Name { get; set; }
        public string EncryptId { get; set; }
        public string IconUrl { get; set; }
        public string AuthToken { get; set; }

        public bool IsActive { get; set; }

        /// <summary>
        /// AuthToken and IsActive are not set here, so a new instance starts with null and false.
        /// </summary>
        public MyAppsModel(int? Id, string Name, string EncryptId, string IconUrl)
        {
            this.Id = Id;
            this.Name = Name;
            this.EncryptId = EncryptId;
            this.IconUrl = IconUrl;
        }
    }


    //class used to get gamification data related to events
    public class EventLeaderboard
    {
        /// <summary>
        /// This is the primary key but carries [JsonIgnore], so after deserializing it stays 0
        /// until assigned. The rank and participant rows point back to it through their EventId
        /// foreign keys.
        /// </summary>
        [PrimaryKey]
        [JsonIgnore]
        public int EventId { get; set; }
        public string EventName { get; set; }
        [OneToOne(cascadeOperations: CascadeOperation.All)]
        public MyGamificationRank MyRank{ get; set; }
        [OneToMany(cascadeOperations: CascadeOperation.All)]
        [JsonProperty("ParticipantsRanks")]
        public List<LeaderboardParticipant> LeaderboardParticipants { get; set; }

        /// <summary>
        /// Gives EventName a fixed default; JSON deserialization overwrites it only when the
        /// payload contains EventName.
        /// </summary>
        public EventLeaderboard()
        {
            EventName = "Ixvovik Event";
        }
    }

    //gamification points available from the server
    public class MyGamificationRank
    {
        /// <summary>
        /// Because EventId is both the primary and the foreign key, there can be only one stored
        /// rank per leaderboard event.
        /// </summary>
        [PrimaryKey,ForeignKey(typeof(EventLeaderboard))]
        public int EventId { get; set; }
        [JsonProperty("Rank")]
        public int MyRank { get; set; }
        [JsonProperty("Points")]
        public int MyPoints { get; set; }

        [OneToMany(cascadeOperations: CascadeOperation.All)]
        public List<ParticipantGamificationPoint> ParticipantGamificationPoints { get; set; }
    }

    public class MyTicket
    {
        /// <summary>
        /// Keyed by EventId, so the table holds at most one ticket per event.
        /// </summary>
        [PrimaryKey]
        public int EventId { get; set; }
        public string TicketCode { get; set; }
        public string TicketUrl { get; set; }
        public string TicketPath { get; set; }
    }

    public class ParticipantGamificationPoint
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        [ForeignKey(typeof(MyGamificationRank))]
        public int EventId { get; set; }
        public int RuleId { get; set; }
        public string ItemId { get; set; }
        public int Points { get; set; }
        /// <summary>
        /// Stored in the table but never written or read in JSON. The five-argument constructor
        /// sets it; the parameterless one leaves it false.
        /// </summary>
        [JsonIgnore]
        public bool SynchedWithServer { get; set; }
        /// <summary>
        /// Excluded only from the table, so Frequency still travels in JSON.
        /// </summary>
        [Ignore]
        public string Frequency { get; set; }
        /// <summary>
        /// The parameterless constructor lets SQLite-net and the JSON reader create instances
        /// without the five values.
        /// </summary>
        public ParticipantGamificationPoint() { }
        public ParticipantGamificationPoint(int ruleId, int eventId, string itemId, int points, bool syncedWithServer)
        {
            RuleId = ruleId;
            EventId = eventId;
            ItemId = itemId;
            Points = points;
            SynchedWithServer = syncedWithServer;
        }
    }
    #region Request Objects

    public class PrivatePolicyInformation
    {
        public bool NewPolicy { get; set; }
        public string Policy { get; set; }
        public int PolicyId { get; set; }
        public bool ErrorOccured { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class ProgramEvaluationResponse
    {
        public List<ProgramEvaluationsDto> programEvaluationsDtos { get; set; }
        public int programId { get; set; }

        public ProgramEvaluationResponse(List<ProgramEvaluationsDto> _programEvaluationsDtos, int _programId)
        {
            programEvaluationsDtos = _programEvaluationsDtos;
            programId = _programId;
        }

        /// <summary>
        /// An empty constructor beside the two-argument one, for code that creates an instance
        /// first and fills the properties afterwards.
        /// </summary>
        public ProgramEvaluationResponse()
        {
        }
    }
    public class ProgramEvaluationsDto
    {
        public int EvaluationQuestionId { get; set; }
        public string Answer { get; set; }

        public ProgramEvaluationsDto(int _EvaluationQuestionId, string _Answer)
        {
            EvaluationQuestionId = _EvaluationQuestionId;
            Answer = _Answer;

        }

        public ProgramEvaluationsDto()
        {
        }
    }

    #region Survey/Feed/Dialogue

    public class QuestionType
    {
        public int Id { get; set; }
        public string QuestionTypeName { get; set; }
    }

    public class ProgramQuestion
    {
        [PrimaryKey]
        public int Id { get; set; }

        public string QuestionTitle { get; set; }

        /// <summary>
        /// An enum view over the stored int ProgramQuestionType, recomputed on every read; the
        /// setter ignores its value.
        /// </summary>
        [Ignore, JsonIgnore]
        public ProgramQuestionType Type { get => (ProgramQuestionType)ProgramQuestionType; set {} }

        public int ProgramQuestionType { get; set; }
        public bool IsAnonymous { get; set; }
        public bool IsRequired { get; set; }

        /// <summary>
        /// Not read from JSON, so it stays 0 after deserializing until code sets it.
        /// </summary>
        [JsonIgnore]
        public int EventId { get; set; }

        [OneToMany(cascadeOperations: CascadeOperation.All)]
        public List<ProgramQuestionOption> ProgramQuestionOptions { get; set; }

    }

    public class ProgramQuestionOption
    {
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// The foreign key back to ProgramQuestion for the cascading options list; [JsonIgnore]
        /// means JSON never fills it.
        /// </summary>
        [ForeignKey(typeof(ProgramQuestion)), JsonIgnore]
        public int ProgramQuestionId { get; set; }

        public int SortOrder { get; set; }

        public string OptionName { get; set; }

        

        public ProgramQuestionOption()
        {
        }
    }

    public class ProgramQuestionResponse
    {
        /// <summary>
        /// A local auto-increment key, never sent in JSON.
        /// </summary>
        [PrimaryKey, AutoIncrement, JsonIgnore]
        public int Id { get; set; }
        public int ProgramQuestionId { get; set; }
        public int ProgramId { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// OptionId is stored but not serialized, while OptionIds is serialized but not stored. A
        /// local row therefore holds a single option and JSON carries a list; nothing here converts
        /// between them.
        /// </summary>
        [JsonIgnore]
        public int OptionId { get; set; }
        [Ignore]
        public List<int> OptionIds { get; set; }
    }

    public class SurveyDialogueModel
    {
        [JsonProperty("NotificationId")]
        public int NotificationId { get; set; }

        [JsonProperty("OptionId")]
        public List<int> OptionId { get; set; }

        [JsonProperty("TextFeedback")]
        public string TextFeedback { get; set; }

        [JsonProperty("RankingDialougeResponses")]
        public List<RankingDialougeResponse> RankingDialougeResponses { get; set; }

        [JsonProperty("ScalingDialogueResponses")]
        public List<ScalingDialougeResponse> ScalingDialougeResponses { get; set; }
       

        /// <summary>
        /// Each constructor fills NotificationId and one kind of answer; the other answer
        /// properties stay null.
        /// </summary>
        public SurveyDialogueModel(int _NotificationId, List<int> _OptionId, string _TextFeedback)
        {
            NotificationId = _NotificationId;
            OptionId = _OptionId;
            TextFeedback = _TextFeedback;
        }

        public SurveyDialogueModel(int notificationId, List<RankingDialougeResponse> dialougeResponses)
        {
            NotificationId = notificationId;
            RankingDialougeResponses = dialougeResponses;
        }

        public SurveyDialogueModel(int notificationId, List<ScalingDialougeResponse> dialougeResponses)
        {
            NotificationId = notificationId;
            ScalingDialougeResponses = dialougeResponses;
        }
    }

    public class SurveyResponseList
    {
        [JsonProperty("questionnaireId")]
        public int questionnaireId { get; set; } = 0;

        /// <summary>
        /// A public field, which Newtonsoft serializes like a property. Starting it as an empty
        /// list lets callers add responses without a null check.
        /// </summary>
        [JsonProperty("questionnaireResponse")]
        public List<SurveyDialogueModel> questionnaireResponse = new List<SurveyDialogueModel>();
    }

    #endregion
    #endregion

    #region UsageData
    /// <summary>
    /// Declared without an access modifier, so this class and UsageDataContainer are internal to
    /// their assembly; Id is a local auto-increment key.
    /// </summary>
    class UsageData
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int AppId { get; set; }
        public string Type { get; set; }
        public string Action { get; set; }
        public string ItemId { get; set; }
        public string Auth { get; set; }
        public DateTime DateTimeUtc { get; set; }
    }

    /// <summary>
    /// Pairs an array of UsageData rows with an array of ints; nothing here ties their lengths or
    /// order together.
    /// </summary>
    class UsageDataContainer
    {
        public UsageData[] UsageData;
        public int[] Ids;
    }
    #endregion
}
