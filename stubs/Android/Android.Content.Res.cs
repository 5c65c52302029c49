// Stand-in for Android.Content.Res: Resources answers from the app's own Resources folder
// (values/*.xml for strings, bools, colors and dimens; layout, menu and drawable XML for the
// inflaters), matched to the ids of the app's generated Resource class by reflection.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources System = new Resources();

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        /// <summary>
        /// An id that has no value gives an empty string here. GetBoolean then gives false,
        /// GetColor black and GetDimension 0, whereas Android throws Resources.NotFoundException.
        /// </summary>
        public string GetString(int id) => AppResources.Value("string", id) ?? "";
        public bool GetBoolean(int id) => AppResources.Value("bool", id) == "true";
        public Color GetColor(int id) => AppResources.Color(id);
        public ColorStateList GetColorStateList(int id) => ColorStateList.ValueOf(GetColor(id));
        public float GetDimension(int id) => AppResources.Dimension(id);
        /// <summary>
        /// Only the leading number of the value is read, so "16dp" gives 16 at any density. Android
        /// converts dp and sp to pixels using the display metrics before rounding.
        /// </summary>
        public int GetDimensionPixelSize(int id) => (int)Math.Round(GetDimension(id));
        /// <summary>An XML drawable is a plain Drawable; an image one is a blank bitmap.</summary>
        public Drawable GetDrawable(int id) => AppResources.LoadXml(id) != null ? new Drawable() : new BitmapDrawable(Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888));
        public Theme NewTheme() => new Theme();

        public class Theme : Java.Lang.Object
        {
            /// <summary>
            /// No theme attribute ever resolves, so outValue is left as passed in, and ApplyStyle
            /// does nothing. Android fills outValue from the theme.
            /// </summary>
            public bool ResolveAttribute(int resid, TypedValue outValue, bool resolveRefs) => false;
            public void ApplyStyle(int resId, bool force) { }
        }
    }

    public class AssetManager : Java.Lang.Object
    {
        /// <summary>Opens a file from the app's Assets folder beside its Resources folder.</summary>
        public Stream Open(string fileName) => File.OpenRead(global::System.IO.Path.Combine(AppResources.Root, "..", "Assets", fileName));
    }

    public class ColorStateList : Java.Lang.Object
    {
        ColorStateList(Color color) { DefaultColor = color.ToArgb(); }

        /// <summary>Colours by state; the default colour is the first one.</summary>
        public ColorStateList(int[][] states, int[] colors) { DefaultColor = colors.Length > 0 ? colors[0] : 0; }

        public int DefaultColor { get; }

        public static ColorStateList ValueOf(Color color) => new ColorStateList(color);
    }

    /// <summary>The app's resources: its generated Resource class and its Resources folder.</summary>
    static class AppResources
    {
        static readonly Dictionary<int, (string Type, string Name)> names = new Dictionary<int, (string, string)> { [Android.Resource.String.Ok] = ("string", "android:ok") };
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, string> values = new Dictionary<string, string> { ["string/android:ok"] = "OK" };
        static int lastMadeId = 0x7f7f0000;

        /// <summary>The Resources folder: set by the host, else Resources beside the running program.</summary>
        internal static string Root { get; set; } = global::System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

        static Assembly app;

        /// <summary>The app's assembly and those it references, loaded.</summary>
        internal static IEnumerable<Assembly> Assemblies()
        {
            var found = new Dictionary<string, Assembly>();
            void Add(Assembly assembly)
            {
                if (assembly == null || !found.TryAdd(assembly.FullName, assembly))
                    return;
                foreach (var name in assembly.GetReferencedAssemblies())
                {
                    try { Add(Assembly.Load(name)); }
                    catch (IOException) { }
                }
            }
            Add(app ?? typeof(AppResources).Assembly);
            Add(typeof(AppResources).Assembly);
            return found.Values;
        }

        /// <summary>Reads the ids of the app's Resource class (Resource.Id, Resource.Layout, ...) and its values XML.</summary>
        internal static void Load(Assembly app)
        {
            AppResources.app = app;
            var resource = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Id") != null);
            lock (names)
            {
                foreach (var nested in resource?.GetNestedTypes() ?? Type.EmptyTypes)
                {
                    var type = TypeName(nested.Name);
                    foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                    {
                        var id = (int)field.GetValue(null);
                        names[id] = (type, field.Name);
                        ids[type + "/" + field.Name] = id;
                    }
                }
                var folder = global::System.IO.Path.Combine(Root, "values");
                if (!Directory.Exists(folder))
                    return;
                foreach (var file in Directory.GetFiles(folder, "*.xml"))
                {
                    foreach (var element in XDocument.Load(file).Root.Elements())
                    {
                        var name = (string)element.Attribute("name");
                        var type = element.Name.LocalName == "item" ? (string)element.Attribute("type") : element.Name.LocalName;
                        if (name != null && type != null)
                            values[type + "/" + name] = element.Value;
                    }
                }
            }
        }

        /// <summary>Resource class names as Xamarin writes them, back to the folder and XML names.</summary>
        static string TypeName(string nested) => nested switch
        {
            "Animation" => "anim",
            "Attribute" => "attr",
            "Boolean" => "bool",
            "Dimension" => "dimen",
            _ => nested.ToLowerInvariant(),
        };

        internal static string NameOf(int id)
        {
            lock (names)
                return names.TryGetValue(id, out var name) ? name.Type + "/" + name.Name : null;
        }

        /// <summary>The id a reference like "@+id/name", "@id/name" or "@layout/name" stands for.</summary>
        internal static int IdOf(string reference)
        {
            if (reference == null)
                return 0;
            if (reference.StartsWith("@android:id/", StringComparison.Ordinal))
                return reference.EndsWith("/list") ? Android.Resource.Id.List : reference.EndsWith("/home") ? Android.Resource.Id.Home : Android.Resource.Id.Content;
            var key = reference.TrimStart('@', '+');
            lock (names)
            {
                if (!ids.TryGetValue(key, out var id))
                {
                    ids[key] = id = ++lastMadeId;
                    names[id] = (key.Substring(0, key.IndexOf('/')), key.Substring(key.IndexOf('/') + 1));
                }
                return id;
            }
        }

        internal static XDocument LoadXml(int id)
        {
            var name = NameOf(id);
            if (name == null)
                return null;
            var path = global::System.IO.Path.Combine(Root, name + ".xml");
            return File.Exists(path) ? XDocument.Load(path) : null;
        }

        /// <summary>A value from values/*.xml, following "@type/name" references.</summary>
        internal static string Value(string type, int id)
        {
            var name = NameOf(id);
            return name == null ? null : Resolve(type + name.Substring(name.IndexOf('/')));
        }

        static string Resolve(string key)
        {
            for (var i = 0; i < 10; i++)
            {
                string value;
                lock (names)
                    if (!values.TryGetValue(key, out value))
                        return null;
                if (value == null || !value.StartsWith("@", StringComparison.Ordinal))
                    return Unescape(value);
                key = value.Substring(1);
            }
            return null;
        }

        static string Unescape(string text) => text?.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n").Trim('"');

        /// <summary>Layout text: a "@string/name" reference or the literal text.</summary>
        internal static string Text(Context context, string text) =>
            text != null && text.StartsWith("@string/", StringComparison.Ordinal) ? Resolve(text.Substring(1)) ?? "" : text;

        /// <summary>A drawable reference as a layout gives it: a colour, or drawable XML (&lt;shape&gt;, &lt;animation-list&gt;), or a plain image.</summary>
        internal static Drawable Drawable(string reference)
        {
            if (reference.StartsWith("#", StringComparison.Ordinal))
                return new ColorDrawable(Android.Graphics.Color.ParseColor(reference));
            if (reference.StartsWith("@color/", StringComparison.Ordinal))
                return new ColorDrawable(Color(IdOf(reference)));
            if (!reference.StartsWith("@drawable/", StringComparison.Ordinal) && !reference.StartsWith("@mipmap/", StringComparison.Ordinal))
                return new Drawable();
            return LoadXml(IdOf(reference))?.Root.Name.LocalName switch
            {
                "shape" => new GradientDrawable(),
                "animation-list" => new AnimationDrawable(),
                _ => new Drawable(),
            };
        }

        internal static Color Color(int id)
        {
            var value = Value("color", id);
            return value != null && value.StartsWith("#", StringComparison.Ordinal) ? Android.Graphics.Color.ParseColor(value) : Android.Graphics.Color.Black;
        }

        internal static float Dimension(int id)
        {
            var value = Value("dimen", id);
            if (value == null)
                return 0;
            var number = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            return float.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out var result) ? result : 0;
        }
    }
}

namespace Android
{
    /// <summary>The framework's own resource ids (android.R).</summary>
    public static class Resource
    {
        public static class Attribute
        {
            public const int StateEnabled = 0x0101009e;
            public const int StateChecked = 0x010100a0;
            public const int StateSelected = 0x010100a1;
            public const int StatePressed = 0x010100a7;
        }

        public static class Id
        {
            public const int Home = 0x0102002c;
            public const int Content = 0x01020002;
            public const int List = 0x0102000a;
        }

        public static class Layout
        {
            public const int SimpleSpinnerDropDownItem = 0x01090009;
        }

        public static class String
        {
            public const int Ok = 0x0104000a;
        }
    }
}
