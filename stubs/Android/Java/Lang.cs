// Stand-in for Java.Lang: the base object of bound Java types.
namespace Java.Lang
{
    public class Object : System.IDisposable
    {
        public System.IntPtr Handle => System.IntPtr.Zero;
        public virtual void Dispose() { }
    }
}
