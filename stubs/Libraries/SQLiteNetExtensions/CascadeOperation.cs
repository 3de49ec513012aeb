// Stand-in for SQLiteNetExtensions' CascadeOperation (SQLiteNetExtensions.Attributes).
using System;

namespace SQLiteNetExtensions.Attributes
{
    [Flags]
    public enum CascadeOperation
    {
        None = 0,
        CascadeInsert = 1 << 1,
        CascadeRead = 1 << 2,
        CascadeDelete = 1 << 3,
        All = CascadeInsert | CascadeRead | CascadeDelete
    }
}
