// Stands in for the Android runtime's resource table (part of Mono.Android's host): maps the app's generated
// Resource ids to names and reads the embedded values, layout and menu XML.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Graphics;

namespace Android.Host
{
    internal static class ResourceTable
    {
        static Assembly app;
        static readonly Dictionary<int, KeyValuePair<string, string>> names = new Dictionary<int, KeyValuePair<string, string>>();
        // Names are matched as spelled first (aapt tells "txtX" from "TxtX"), then ignoring case.
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, int> idsAnyCase = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, XElement> values = new Dictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Reads the const ids of the app's Resource class and its values/*.xml.</summary>
        internal static void Load(Assembly assembly)
        {
            app = assembly;
            names.Clear();
            ids.Clear();
            idsAnyCase.Clear();
            values.Clear();
            Add("id", "home", Android.Resource.Id.Home);
            Add("layout", "simple_spinner_dropdown_item", Android.Resource.Layout.SimpleSpinnerDropDownItem);
            var resource = assembly.GetType(assembly.GetName().Name + ".Resource")
                ?? assembly.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.DeclaringType == null && t.GetNestedType("Layout") != null);
            if (resource != null)
                foreach (var kind in resource.GetNestedTypes())
                    foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static))
                        if (f.IsLiteral && f.FieldType == typeof(int)) Add(Kind(kind.Name), f.Name, (int)f.GetRawConstantValue());
            foreach (var name in assembly.GetManifestResourceNames().Where(n => n.StartsWith("values/")).OrderBy(n => n))
                foreach (var e in Xml(name).Root.Elements())
                {
                    string key = e.Name.LocalName + "/" + (string)e.Attribute("name");
                    values[key] = e;
                }
        }

        /// <summary>The C# nested class name as the XML spells the kind: Layout -> layout, Animation -> anim.</summary>
        static string Kind(string nested)
        {
            switch (nested)
            {
                case "Animation": return "anim";
                case "Dimension": return "dimen";
                case "Array": return "array";
                default: return nested.ToLowerInvariant();
            }
        }

        static void Add(string kind, string name, int id)
        {
            if (!names.ContainsKey(id)) names[id] = new KeyValuePair<string, string>(kind, name);
            ids[kind + "/" + name] = id;
            idsAnyCase[kind + "/" + name] = id;
        }

        static int Lookup(string key) { return ids.TryGetValue(key, out var id) || idsAnyCase.TryGetValue(key, out id) ? id : 0; }

        internal static string NameOf(int id) { return names.TryGetValue(id, out var n) ? n.Value : null; }

        /// <summary>"@+id/x", "@id/x", "@android:id/x", "@drawable/x" -> the id, 0 when unknown.</summary>
        internal static int IdOf(string reference)
        {
            if (string.IsNullOrEmpty(reference) || reference[0] != '@') return 0;
            string r = reference.Substring(1).Replace("+", "").Replace("android:", "");
            return Lookup(r);
        }

        internal static XDocument Xml(string logicalName)
        {
            var name = app.GetManifestResourceNames().FirstOrDefault(n => string.Equals(n, logicalName, StringComparison.OrdinalIgnoreCase));
            if (name == null) return null;
            using (var stream = app.GetManifestResourceStream(name))
                return XDocument.Load(stream);
        }

        internal static XDocument Xml(int id)
        {
            return names.TryGetValue(id, out var n) ? Xml(n.Key + "/" + n.Value + ".xml") : null;
        }

        /// <summary>A text attribute: a literal, or "@string/x" looked up.</summary>
        internal static string Text(string value)
        {
            if (value == null || !value.StartsWith("@string/")) return value == null ? null : Unescape(value);
            return values.TryGetValue("string/" + value.Substring(8), out var e) ? Unescape(e.Value) : value;
        }

        static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\""); }

        internal static string GetString(int id)
        {
            var name = NameOf(id);
            if (name == null || !values.TryGetValue("string/" + name, out var e))
                throw new Exception("Resources$NotFoundException: String resource ID #0x" + id.ToString("x"));
            return Unescape(e.Value);
        }

        internal static Color GetColor(int id)
        {
            var name = NameOf(id);
            if (name == null || !values.TryGetValue("color/" + name, out var e))
                throw new Exception("Resources$NotFoundException: Color resource ID #0x" + id.ToString("x"));
            return ColorValue(e.Value.Trim());
        }

        internal static Color ColorValue(string value)
        {
            if (value.StartsWith("@color/") && values.TryGetValue("color/" + value.Substring(7), out var e)) return ColorValue(e.Value.Trim());
            if (value.Length == 4 || value.Length == 5)
                value = "#" + string.Concat(value.Substring(1).Select(c => new string(c, 2)));
            return Color.ParseColor(value);
        }

        /// <summary>False when the theme or one of its parents is a NoActionBar theme.</summary>
        internal static bool ThemeHasActionBar(string theme)
        {
            for (int depth = 0; theme != null && depth < 20; depth++)
            {
                string name = theme.Replace("@style/", "").Replace("@android:style/", "");
                // The action bar is judged here by the theme's name alone, where Android reads the
                // theme's windowActionBar and windowNoTitle items.
                if (name.Contains("NoActionBar") || name.Contains("NoTitleBar")) return false;
                if (!values.TryGetValue("style/" + name, out var style))
                    return true;
                theme = (string)style.Attribute("parent") ?? (name.Contains('.') ? name.Substring(0, name.LastIndexOf('.')) : null);
            }
            return true;
        }
    }
}
