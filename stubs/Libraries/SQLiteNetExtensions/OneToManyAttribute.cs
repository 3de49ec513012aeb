// Stand-in for SQLiteNetExtensions' OneToManyAttribute (SQLiteNetExtensions.Attributes).
using System;

namespace SQLiteNetExtensions.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class OneToManyAttribute : RelationshipAttribute
    {
        public OneToManyAttribute(CascadeOperation cascadeOperations = CascadeOperation.None) : base(cascadeOperations)
        {
        }
    }
}
