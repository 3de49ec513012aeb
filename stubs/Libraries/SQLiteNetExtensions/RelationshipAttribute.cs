// Stand-in for SQLiteNetExtensions' RelationshipAttribute (SQLiteNetExtensions.Attributes).
using SQLite;

namespace SQLiteNetExtensions.Attributes
{
    /// <summary>
    /// A relationship property is not a column, so it derives from sqlite-net's Ignore as the
    /// library's does.
    /// </summary>
    public abstract class RelationshipAttribute : IgnoreAttribute
    {
        protected RelationshipAttribute(CascadeOperation cascadeOperations)
        {
            CascadeOperations = cascadeOperations;
        }

        public CascadeOperation CascadeOperations { get; set; }
    }
}
