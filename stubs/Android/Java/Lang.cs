// Stand-in for Java.Lang and Java.Util: the base object of bound Java types with its conversions,
// runnables, char sequences and Locale.
using System;
using System.Text.RegularExpressions;

namespace Java.Lang
{
    public partial class Object : IDisposable, IJavaObject
    {
        public IntPtr Handle => IntPtr.Zero;
        public virtual void Dispose() { }
        public static implicit operator Object(string s) => s == null ? null : new Boxed(s);
        public static implicit operator Object(int v) => new Boxed(v);
        public static implicit operator Object(long v) => new Boxed(v);
        public static implicit operator Object(bool v) => new Boxed(v);
        public static implicit operator Object(double v) => new Boxed(v);
        public static explicit operator string(Object o) => o?.ToString();
        public static explicit operator int(Object o) => o is Boxed b ? Convert.ToInt32(b.Value) : 0;
        public static explicit operator long(Object o) => o is Boxed b ? Convert.ToInt64(b.Value) : 0;
        public static explicit operator bool(Object o) => o is Boxed b && (bool)b.Value;
        public T JavaCast<T>() where T : class => this as T;
    }

    public interface IJavaObject { IntPtr Handle { get; } }

    internal sealed class Boxed : Object
    {
        public readonly object Value;
        public Boxed(object v) { Value = v; }
        public override string ToString() => Value?.ToString();
        public override bool Equals(object obj) => obj is Boxed b && Equals(b.Value, Value);
        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
    }

    public interface IRunnable { void Run(); }
    public partial class Runnable : Object, IRunnable
    {
        readonly Action action;
        public Runnable(Action action) { this.action = action; }
        public void Run() => action();
    }

    public interface ICharSequence { }
    public partial class String : Object, ICharSequence
    {
        readonly string value;
        public String(string s) { value = s; }
        public override string ToString() => value;
    }

    public static class JavaSystem
    {
        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    public partial class Exception : System.Exception { public Exception() { } public Exception(string m) : base(m) { } }
    public partial class Thread : Object { public static void Sleep(long ms) => System.Threading.Thread.Sleep((int)ms); }

    public static class StringFormat
    {
        /// <summary>Turns a Java format ("%s", "%1$d") into a .NET one.</summary>
        public static string ToNet(string javaFormat)
        {
            int n = 0;
            return Regex.Replace(javaFormat.Replace("{", "{{").Replace("}", "}}"), "%(?:(\\d+)\\$)?[-#+ 0,(]*\\d*(?:\\.\\d+)?([sdfx%])", m =>
                m.Groups[2].Value == "%" ? "%" : "{" + (m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : n++) + "}");
        }
    }
}

namespace Java.Util
{
    public partial class Locale : Java.Lang.Object
    {
        public static Locale Default => new Locale(System.Globalization.CultureInfo.CurrentCulture.Name);
        public static Locale English => new Locale("en");
        public static Locale Us => new Locale("en-US");
        readonly string name;
        public Locale(string name) { this.name = name; }
        public string Language => name.Split('-')[0];
        public override string ToString() => name.Replace('-', '_');
    }
}
