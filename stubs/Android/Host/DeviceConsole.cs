// Stand-in for the device's screen and touch: reads commands from a text reader, acts on the current
// activity and prints what the screen shows after each one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Android.Views;
using Android.Widget;

namespace AndroidHost
{
    public static partial class Host
    {
        /// <summary>Commands of the device console; other stand-ins (tabs, alarms, fields, links, gestures, check boxes) add theirs.</summary>
        public static readonly Dictionary<string, Func<string[], string>> Commands = new Dictionary<string, Func<string[], string>>();
        /// <summary>Extra lines for the screen print (alarms, recorded pages ...), added by other stand-ins.</summary>
        public static readonly List<Func<IEnumerable<string>>> ScreenExtras = new List<Func<IEnumerable<string>>>();
        static int shownIntents, shownBroadcasts;

        static Host()
        {
            Commands["screen"] = a => null;
            Commands["tap"] = a => Act(a, v => v.PerformClick() ? null : "nothing happens on " + a[1]);
            Commands["check"] = a => Act(a, v => v is CompoundButton c ? Do(() => c.PerformClick()) : "not checkable: " + a[1]);
            Commands["type"] = a => Act(new[] { a[0], a[1] }, v => v is TextView t ? Do(() => t.Text = string.Join(" ", a.Skip(2))) : "not a text field: " + a[1]);
            Commands["pull"] = a => Act(a, v => v is AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout s ? Do(s.Pull) : "cannot pull " + a[1]);
            Commands["button"] = a => TopDialog is Android.App.AlertDialog d ? (d.Press(Array.IndexOf(new[] { "positive", "negative", "neutral" }, a.ElementAtOrDefault(1))) ? null : "no such button") : "no dialog";
            // A dialog that cannot be cancelled passes back to the activity here; on Android it
            // keeps the key and nothing happens.
            Commands["back"] = a => { if (TopDialog is Android.App.Dialog d && d.Cancelable) d.Cancel(); else Current?.OnBackPressed(); return null; };
            Commands["grant"] = a => { GrantPermissions = true; return "permission requests are granted"; };
            Commands["deny"] = a => { GrantPermissions = false; return "permission requests are denied"; };
            Commands["offline"] = a => { Online = false; return "device offline"; };
            Commands["online"] = a => { Online = true; return "device online"; };
            Commands["item"] = a =>
            {
                var lists = (a.Length > 2 ? FindVisible(a[2]) : Visible(TopDialog?.ContentView ?? Current?.ContentView)).OfType<AdapterView>().ToList();
                if (lists.Count == 0) return "no list on screen";
                return int.TryParse(a.ElementAtOrDefault(1), out var n) && lists[0].PerformItemClick(n) ? null : "no item " + a.ElementAtOrDefault(1);
            };
            Commands["select"] = a => Act(new[] { a[0], a.ElementAtOrDefault(1) }, v => v is Spinner s && int.TryParse(a.ElementAtOrDefault(2), out var n) ? Do(() => s.SetSelection(n)) : "cannot select on " + a.ElementAtOrDefault(1));
            Commands["page"] = a => Act(new[] { a[0], a.ElementAtOrDefault(1) }, v => v is AndroidX.ViewPager.Widget.ViewPager p && int.TryParse(a.ElementAtOrDefault(2), out var n) ? Do(() => p.SetCurrentItem(n, true)) : "cannot page " + a.ElementAtOrDefault(1));
            Commands["show"] = a =>
            {
                var type = FindAppType(a.ElementAtOrDefault(1) ?? "");
                if (type == null || !typeof(AndroidX.Fragment.App.DialogFragment).IsAssignableFrom(type)) return "no dialog fragment " + a.ElementAtOrDefault(1);
                if (!(Current is AndroidX.Fragment.App.FragmentActivity activity)) return "the current activity cannot show fragments";
                ((AndroidX.Fragment.App.DialogFragment)Activator.CreateInstance(type, true)).Show(activity.SupportFragmentManager, a[1]);
                return null;
            };
            Commands["open"] = a =>
            {
                var type = FindAppType(a.ElementAtOrDefault(1) ?? "");
                if (type == null) return "no activity " + a.ElementAtOrDefault(1);
                var intent = new Android.Content.Intent(Android.App.Application.Context, type);
                foreach (var kv in a.Skip(2).Select(p => p.Split(new[] { '=' }, 2))) intent.PutExtra(kv[0], kv.Length > 1 ? kv[1] : "");
                Launch(intent, null, -1);
                return null;
            };
        }

        static string Do(Action a) { a(); return null; }

        static string Act(string[] args, Func<View, string> action)
        {
            if (args.Length < 2) return "usage: " + args[0] + " ID [N]";
            var n = args.Length > 2 && int.TryParse(args[2], out var i) ? i : 0;
            var view = FindVisible(args[1]).ElementAtOrDefault(n);
            return view == null ? "no visible view " + args[1] + (n > 0 ? " " + n : "") : action(view);
        }

        /// <summary>The visible views with that id name, on the dialog on top or else the current activity.</summary>
        public static IEnumerable<View> FindVisible(string idName)
        {
            var id = ResourceTable.Id("id", idName);
            var root = TopDialog?.ContentView ?? Current?.ContentView;
            return Visible(root).Where(v => v.Id == id && id != 0);
        }

        public static IEnumerable<View> Visible(View root)
        {
            if (root == null || root.Visibility != ViewStates.Visible) yield break;
            yield return root;
            if (root is ViewGroup g)
                foreach (var c in g.Children.ToList())
                    foreach (var v in Visible(c)) yield return v;
        }

        /// <summary>Runs one console command on the UI thread and returns its note and the screen.</summary>
        public static string Execute(string line)
        {
            var args = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (args.Length == 0) return Screen();
            string note = null;
            if (!Commands.TryGetValue(args[0], out var command)) note = "unknown command " + args[0];
            else OnUi(() => note = command(args), 800);
            return (note != null ? "> " + note + "\n" : "") + Screen();
        }

        /// <summary>Reads commands until "quit" or the end of input.</summary>
        public static void RunConsole(TextReader input, TextWriter output)
        {
            output.WriteLine(Screen());
            string line;
            while ((line = input.ReadLine()) != null && line.Trim() != "quit")
            {
                output.WriteLine("$ " + line.Trim());
                output.WriteLine(Execute(line));
            }
        }

        public static string Screen()
        {
            var sb = new StringBuilder();
            var a = Current;
            sb.AppendLine("== " + (a == null ? "(no activity)" : a.GetType().Name) + " ==");
            if (a != null) Print(a.ContentView, 0, sb);
            if (a is SlidingMenuSharp.App.SlidingFragmentActivity s && s.SlidingMenu.IsMenuShowing) sb.AppendLine("side menu: open");
            foreach (var extra in ScreenExtras) foreach (var l in extra()) sb.AppendLine(l);
            foreach (var d in Dialogs.Where(d => d.IsShowing))
            {
                sb.AppendLine(d.Describe() ?? "dialog:");
                if (d.ContentView != null) Print(d.ContentView, 1, sb);
            }
            foreach (var t in Toasts) sb.AppendLine("toast: \"" + t + "\"");
            Toasts.Clear();
            foreach (var i in HandedIntents.Skip(shownIntents)) sb.AppendLine("handed to another app: " + i);
            shownIntents = HandedIntents.Count;
            foreach (var b in Broadcasts.Skip(shownBroadcasts)) sb.AppendLine("broadcast: " + b);
            shownBroadcasts = Broadcasts.Count;
            foreach (var c in Crashes) sb.AppendLine("crash: " + c);
            Crashes.Clear();
            return sb.ToString().TrimEnd();
        }

        static void Print(View v, int depth, StringBuilder sb)
        {
            if (v == null || v.Visibility != ViewStates.Visible) return;
            var idName = v.Id > 0 ? ResourceTable.Name(v.Id) : null;
            var detail = v.Describe();
            var printed = idName != null || detail != null;
            if (printed)
            {
                var line = new StringBuilder(new string(' ', depth * 2));
                line.Append(idName ?? "-").Append(' ').Append(v.GetType().Name);
                if (detail != null) line.Append(' ').Append(detail);
                if (v.BackgroundColor is Android.Graphics.Color bg) line.Append(" bg=").Append(bg.ToString());
                if (!v.Enabled) line.Append(" disabled");
                sb.AppendLine(line.ToString());
            }
            if (v is ViewGroup g && g.PrintsChildren)
                foreach (var c in g.Children.ToList()) Print(c, printed ? depth + 1 : depth, sb);
        }
    }
}
