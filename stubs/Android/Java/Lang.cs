// Stand-in for Java.Lang: the base object of bound Java types with its conversions, char sequences and
// exceptions.
using System;

namespace Java.Lang
{
    public partial class Object : IDisposable
    {
        /// <summary>
        /// Does nothing here; in Xamarin.Android it releases the Java peer.
        /// </summary>
        public virtual void Dispose() { }
        public static implicit operator Object(string s) => s == null ? null : new Boxed(s);
        public static implicit operator Object(int v) => new Boxed(v);
        public static explicit operator int(Object o) => o is Boxed b ? Convert.ToInt32(b.Value) : 0;
    }

    internal sealed class Boxed : Object
    {
        public readonly object Value;
        public Boxed(object v) { Value = v; }
        public override string ToString() => Value?.ToString();
        public override bool Equals(object obj) => obj is Boxed b && Equals(b.Value, Value);
        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
    }

    public interface ICharSequence { }
    public partial class String : Object, ICharSequence
    {
        readonly string value;
        public String(string s) { value = s; }
        public override string ToString() => value;
    }

    public partial class Exception : System.Exception { public Exception() { } public Exception(string m) : base(m) { } }
}
