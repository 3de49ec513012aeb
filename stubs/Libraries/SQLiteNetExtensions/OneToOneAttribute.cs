// Stand-in for SQLiteNetExtensions' OneToOneAttribute (SQLiteNetExtensions.Attributes).
using System;

namespace SQLiteNetExtensions.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class OneToOneAttribute : RelationshipAttribute
    {
        public OneToOneAttribute(CascadeOperation cascadeOperations = CascadeOperation.None) : base(cascadeOperations)
        {
        }
    }
}
