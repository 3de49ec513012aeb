// Stand-in for Android.Views.LayoutInflater: reads the app's Resources/layout/NAME.xml and creates the
// views by element name (framework, AndroidX or app classes), with ids, texts and visibility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    public partial class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        static readonly string[] shortNamespaces = { "Android.Widget", "Android.Views", "Android.Webkit" };
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        readonly Context context;

        LayoutInflater(Context context) { this.context = context; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var name = AndroidHost.ResourceTable.Name(resource) ?? throw new ArgumentException("no layout " + resource);
            var file = Path.Combine(AndroidHost.ResourceTable.Folder, "layout", name + ".xml");
            if (!File.Exists(file))
                file = Directory.GetFiles(Path.Combine(AndroidHost.ResourceTable.Folder, "layout"), "*.xml").First(f => Path.GetFileNameWithoutExtension(f).Replace('.', '_') == name);
            var view = Create(XDocument.Load(file).Root);
            // Root's layout params are never applied to the new view, unlike Android, which
            // generates them from root whenever root is given.
            if (root != null && attachToRoot) { root.AddView(view); return root; }
            return view;
        }

        View Create(XElement e)
        {
            if (e.Name.LocalName == "include")
            {
                var layout = ((string)e.Attribute("layout")).Split('/').Last();
                var included = Inflate(AndroidHost.ResourceTable.Id("layout", layout), null, false);
                Apply(included, e);
                return included;
            }
            // A merge or fragment element is looked up here like any view class, whereas Android
            // handles those elements itself.
            var view = Construct(e.Name.LocalName == "view" ? (string)e.Attribute("class") : e.Name.LocalName);
            Apply(view, e);
            if (view is ViewGroup group)
                foreach (var child in e.Elements()) group.AddView(Create(child));
            return view;
        }

        /// <summary>
        /// Only id, visibility, text, hint, checked, src and enabled are read; Android also applies
        /// layout, padding and the other attributes.
        /// </summary>
        void Apply(View view, XElement e)
        {
            var id = (string)e.Attribute(android + "id");
            if (id != null) view.Id = AndroidHost.ResourceTable.Id("id", id.Split('/').Last());
            var visibility = (string)e.Attribute(android + "visibility");
            if (visibility != null) view.Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            if (view is TextView tv)
            {
                var text = (string)e.Attribute(android + "text");
                if (text != null) tv.Text = AndroidHost.ResourceTable.Resolve(text);
                var hint = (string)e.Attribute(android + "hint");
                if (hint != null) tv.Hint = AndroidHost.ResourceTable.Resolve(hint);
            }
            if (view is CompoundButton cb && (string)e.Attribute(android + "checked") == "true") cb.Checked = true;
            if (view is ImageView iv && (string)e.Attribute(android + "src") is string src) iv.ImageSource = src.Split('/').Last();
            if ((string)e.Attribute(android + "enabled") == "false") view.Enabled = false;
        }

        View Construct(string name)
        {
            if (!typeCache.TryGetValue(name, out var type))
            {
                var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToList();
                if (AndroidHost.Host.AppAssembly != null && !assemblies.Contains(AndroidHost.Host.AppAssembly)) assemblies.Add(AndroidHost.Host.AppAssembly);
                // Material's Java package com.google.android.material is bound as Google.Android.Material.
                var candidates = name.Contains('.') ? new[] { name, name.Replace("com.google.android.material.", "Google.Android.Material.") } : shortNamespaces.Select(n => n + "." + name).ToArray();
                type = assemblies.SelectMany(SafeTypes).FirstOrDefault(t => typeof(View).IsAssignableFrom(t) && candidates.Any(c => string.Equals(t.FullName, c, StringComparison.OrdinalIgnoreCase)))
                    ?? throw new InvalidOperationException("No view class for <" + name + ">");
                typeCache[name] = type;
            }
            var withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            // The attribute set passed here is null; Android passes the element's parsed
            // attributes to this constructor.
            if (withAttrs != null) return (View)withAttrs.Invoke(new object[] { context, null });
            return (View)Activator.CreateInstance(type, context);
        }

        static IEnumerable<Type> SafeTypes(Assembly a)
        {
            try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }
    }
}
