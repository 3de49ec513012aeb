// Stand-in for UserStateManagement.Standard (client library of the user-state service): the kinds of state entity.
namespace UserStateManagement.Standard.Enums
{
    public enum StateEntityType
    {
        /// <summary>A session the participant marked as a favourite; EntityId is its programItemId.</summary>
        Program
    }
}
