// Stand-in for touch on views made in code without an id (the segment questions' fields and spinners)
// and for the time a user leaves the app working: device console commands "fill N TEXT", "choose N P"
// and "wait [MS]".
using System.Linq;
using Android.Widget;

namespace AndroidHost
{
    public static partial class Host
    {
        /// <summary>"fill N TEXT" types into the N-th visible text field; "choose N P" selects row P of the N-th visible spinner (counted from 0); "wait [MS]" lets MS milliseconds (2000) pass.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterFormCommands()
        {
            Commands["fill"] = a =>
            {
                var field = int.TryParse(a.ElementAtOrDefault(1), out var n) ? Visible(TopDialog?.ContentView ?? Current?.ContentView).OfType<EditText>().ElementAtOrDefault(n) : null;
                return field == null ? "no text field " + a.ElementAtOrDefault(1) : Do(() => field.Text = string.Join(" ", a.Skip(2)));
            };
            Commands["choose"] = a =>
            {
                var spinner = int.TryParse(a.ElementAtOrDefault(1), out var n) ? Visible(TopDialog?.ContentView ?? Current?.ContentView).OfType<Spinner>().ElementAtOrDefault(n) : null;
                return spinner != null && int.TryParse(a.ElementAtOrDefault(2), out var p) ? Do(() => spinner.SetSelection(p)) : "no spinner " + a.ElementAtOrDefault(1);
            };
            // Work the app left on other threads goes on meanwhile; what it posts to the UI thread runs after.
            Commands["wait"] = a => Do(() => System.Threading.Thread.Sleep(int.TryParse(a.ElementAtOrDefault(1), out var ms) ? ms : 2000));
        }
    }
}
