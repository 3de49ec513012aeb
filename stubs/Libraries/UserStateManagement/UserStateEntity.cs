// Stand-in for UserStateManagement.Standard (client library of the user-state service): one piece of a participant's state.
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UserStateManagement.Standard.Enums;

namespace UserStateManagement.Standard.Model
{
    public class UserStateEntity
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public StateEntityType EntityType { get; set; }
        public int EntityId { get; set; }
        public bool IsActive { get; set; }
    }
}
