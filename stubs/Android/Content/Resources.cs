// Stand-in for Android.Content.Res: Resources (strings and colours from the app's values/*.xml, Java
// format strings filled in), Configuration, AssetManager, and the id table of the app's generated Resource class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Graphics;
using Android.Util;

namespace Android.Content.Res
{
    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }

    public partial class Configuration : Java.Lang.Object
    {
        public Orientation Orientation { get; set; } = Orientation.Portrait;
        public float FontScale { get; set; } = 1f;
    }

    public partial class Resources : Java.Lang.Object
    {
        public static readonly Resources Instance = new Resources();
        public Configuration Configuration { get; } = new Configuration();
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        public partial class Theme : Java.Lang.Object { }

        public string GetString(int id) => AndroidHost.ResourceTable.Value("string", id) ?? throw new NotFoundException("string " + id);
        public string GetString(int id, params object[] args) => string.Format(AndroidHost.StringFormat.ToNet(GetString(id)), args);
        public Color GetColor(int id) => Color.ParseColor(AndroidHost.ResourceTable.Value("color", id) ?? throw new NotFoundException("color " + id));
        public Color GetColor(int id, Theme theme) => GetColor(id);
        /// <summary>
        /// Missing dimensions give 0 instead of throwing, and the unit letters are stripped so
        /// every unit is multiplied by density, e.g. "10px" at density 2 gives 20; Android leaves
        /// px unscaled and scales sp by font scale.
        /// </summary>
        public float GetDimension(int id) => float.Parse((AndroidHost.ResourceTable.Value("dimen", id) ?? "0").TrimEnd('d', 'p', 's', 'x'), global::System.Globalization.CultureInfo.InvariantCulture) * DisplayMetrics.Density;
        /// <summary>
        /// The package is ignored; an unknown name gives 0, as on Android.
        /// </summary>
        public int GetIdentifier(string name, string type, string package) => AndroidHost.ResourceTable.Id(type, name);

        public partial class NotFoundException : Exception { public NotFoundException(string m) : base(m) { } }
    }

    public partial class AssetManager : Java.Lang.Object
    {
        public static readonly AssetManager Instance = new AssetManager();
    }
}

namespace AndroidHost
{
    /// <summary>The app's resources: ids from its generated Resource class, values from Resources/values.</summary>
    public static class ResourceTable
    {
        static Dictionary<int, (string kind, string name)> byId;
        static Dictionary<(string, string), int> byName;
        static Dictionary<(string, string), XElement> values;

        public static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        static void Load()
        {
            if (byId != null) return;
            byId = new Dictionary<int, (string, string)>();
            byName = new Dictionary<(string, string), int>();
            var resource = Host.AppAssembly?.GetType("EventApp.Resource");
            if (resource != null)
                foreach (var nested in resource.GetNestedTypes())
                    foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral))
                    {
                        var kind = nested.Name.ToLowerInvariant();
                        var id = (int)f.GetRawConstantValue();
                        byId[id] = (kind, f.Name);
                        byName[(kind, f.Name)] = id;
                    }
            values = new Dictionary<(string, string), XElement>();
            var dir = Path.Combine(Folder, "values");
            if (Directory.Exists(dir))
                foreach (var file in Directory.GetFiles(dir, "*.xml"))
                    foreach (var e in XDocument.Load(file).Root.Elements())
                    {
                        var kind = e.Name.LocalName switch { "string-array" => "array", "integer-array" => "array", "dimen" => "dimension", var k => k };
                        var name = (string)e.Attribute("name");
                        if (name != null) values[(kind, name.Replace('.', '_'))] = e;
                    }
        }

        public static string Name(int id) { Load(); return byId.TryGetValue(id, out var n) ? n.name : null; }
        public static int Id(string kind, string name)
        {
            Load();
            kind = kind switch { "anim" => "animation", "dimen" => "dimension", "attr" => "attribute", _ => kind };
            return byName.TryGetValue((kind, name.Replace('.', '_')), out var id) ? id : 0;
        }

        public static string Value(string kind, int id)
        {
            Load();
            var name = Name(id);
            if (name == null) return null;
            if (kind == "dimen") kind = "dimension";
            return values.TryGetValue((kind, name), out var e) ? Resolve(e.Value) : null;
        }

        /// <summary>Resolves "@string/x", "@color/x" references; unescapes Android string escapes.</summary>
        public static string Resolve(string text)
        {
            if (text == null) return null;
            if (text.StartsWith("@") && text.Contains("/"))
            {
                Load();
                var kind = text.Substring(1, text.IndexOf('/') - 1).TrimStart('+');
                var name = text.Substring(text.IndexOf('/') + 1);
                return values.TryGetValue((kind == "dimen" ? "dimension" : kind, name), out var e) ? Resolve(e.Value) : name;
            }
            return text.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");
        }
    }

    internal static class StringFormat
    {
        /// <summary>Turns a Java format ("%s", "%1$d") into a .NET one.</summary>
        public static string ToNet(string javaFormat)
        {
            int n = 0;
            // Flags, width and precision are matched but dropped, so "%05d" prints an unpadded
            // number and "%.2f" an unrounded one; only the s, d, f and x conversions and %% are
            // recognised.
            return Regex.Replace(javaFormat.Replace("{", "{{").Replace("}", "}}"), "%(?:(\\d+)\\$)?[-#+ 0,(]*\\d*(?:\\.\\d+)?([sdfx%])", m =>
                m.Groups[2].Value == "%" ? "%" : "{" + (m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : n++) + "}");
        }
    }
}
