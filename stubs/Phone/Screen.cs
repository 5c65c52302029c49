// Stand-in for the phone's screen and fingers: reads what the app shows (the activity in front, its views' ids,
// texts and images, list rows, menu items, the dialog on top, the notification shade) and finds what a
// user points at.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace TORRINOR.Phone
{
    public static class Screen
    {
        static readonly int[] DialogButtons = { DialogInterface.ButtonNegative, DialogInterface.ButtonNeutral, DialogInterface.ButtonPositive };

        /// <summary>The dialog on top, or null (also while the app is in the background).</summary>
        public static Dialog Dialog => AndroidHost.InBackground ? null : AndroidHost.Dialogs.LastOrDefault();

        /// <summary>The views a user can see: those of the dialog on top, else those of the activity in front (none while the app is in the background).</summary>
        public static IEnumerable<View> Views => AndroidHost.Run(() => Walk(Dialog?.Window.DecorView ?? Front?.Window.DecorView).ToList());

        static Activity Front => AndroidHost.InBackground ? null : AndroidHost.Current;

        /// <summary>The dialog's buttons, else the rows of the first list on screen.</summary>
        public static IList<View> Rows => AndroidHost.Run(() =>
            Dialog is AlertDialog alert && alert.Items.Count == 0 && Dialog.Window.DecorView is ViewGroup content && !Walk(content).Any(IsList)
                ? (IList<View>)new List<View>()
                : Views.Where(IsList).Select(list => Children((ViewGroup)list).Where(r => r.IsShown).ToList()).FirstOrDefault() ?? new List<View>());

        /// <summary>
        /// The view with this id name or this text, or the dialog button with this label; "parent/child" names a view
        /// inside another (by id or text), for views that share an id.
        /// </summary>
        public static View Find(string key) => AndroidHost.Run(() =>
            (Dialog as AlertDialog) is AlertDialog alert && DialogButtons.Select(alert.GetButton).FirstOrDefault(b => b != null && Same(b.Text, key)) is View button
                ? button
                : Named(Views, key) ?? (key.LastIndexOf('/') is var slash && slash > 0 && Find(key.Substring(0, slash)) is View parent
                    ? Named(Walk(parent).Skip(1), key.Substring(slash + 1)) : null));

        static View Named(IEnumerable<View> views, string key) =>
            views.FirstOrDefault(v => v.Id != -1 && AndroidHost.IdName(v.Id) == key) ?? views.FirstOrDefault(v => v is TextView t && Same(t.Text, key));

        /// <summary>Finds the view or throws, for a test's steps.</summary>
        public static T Get<T>(string key) where T : View => Find(key) as T ?? throw new InvalidOperationException($"'{key}' is not on the screen:\n{Describe()}");

        /// <summary>The screen as text: the activity (or the home screen), its views with id, text and image, list rows, the dialog (a time picker's time), notifications.</summary>
        public static string Describe() => AndroidHost.Run(() =>
        {
            var text = new StringBuilder($"== {(AndroidHost.Current == null ? "(no screen)" : Front?.GetType().Name ?? "(home screen)")}\n");
            Lines(text, Front?.Window.DecorView, "  ");
            if (Dialog is Dialog dialog)
            {
                var alert = dialog as AlertDialog;
                text.Append($"-- dialog: {alert?.Title} {alert?.Message}\n");
                Lines(text, dialog.Window.DecorView, "   ");
                for (var i = 0; i < (alert?.Items.Count ?? 0); i++)
                    text.Append($"   [{i}] {alert.Items[i]}\n");
                if (dialog is TimePickerDialog picker && picker.OnSaveInstanceState() is var time)
                    text.Append($"   time {time.GetInt("hour", 0):00}:{time.GetInt("minute", 0):00}\n");
                foreach (var button in DialogButtons.Select(b => alert?.GetButton(b)).Where(b => b != null))
                    text.Append($"   <{button.Text}>\n");
            }
            foreach (var notification in AndroidHost.Notifications.OrderBy(n => n.Key))
                text.Append($"## notification {notification.Key}: {notification.Value.Title} | {notification.Value.Text}\n");
            return text.ToString();
        });

        /// <summary>The views' lines; views that share an id are named "parent/child" by their nearest ancestor with an id, where that tells them apart.</summary>
        static void Lines(StringBuilder text, View root, string indent)
        {
            var views = Walk(root).ToList();
            var paths = views.Where(v => v.Id != -1).GroupBy(v => v.Id).Select(g => g.ToDictionary(v => v, v => Outer(v) + "/" + AndroidHost.IdName(v.Id)))
                .Where(g => g.Count > 1 && g.Values.Distinct().Count() == g.Count).SelectMany(g => g).ToDictionary(p => p.Key, p => p.Value);
            foreach (var view in views)
                Line(text, view, indent, paths.GetValueOrDefault(view));
        }

        static string Outer(View view) => view.Parent is View parent ? (parent.Id != -1 ? AndroidHost.IdName(parent.Id) : Outer(parent)) : null;

        static void Line(StringBuilder text, View view, string indent, string path)
        {
            var name = path ?? (view.Id != -1 ? AndroidHost.IdName(view.Id) : null);
            var label = (view as TextView)?.Text;
            var check = view is CompoundButton box ? (box.Checked ? " [x]" : " [ ]")
                : view is ImageView { Drawable: BitmapDrawable { Bitmap: Bitmap image } } ? $" [image {image.Width}x{image.Height}]" : "";
            if (view.Parent is ViewGroup parent && IsList(parent))
                text.Append($"{indent}[{Children(parent).Where(r => r.IsShown).ToList().IndexOf(view)}] {string.Join(" | ", Walk(view).OfType<TextView>().Select(t => t.Text).Where(t => !string.IsNullOrEmpty(t)))}\n");
            else if ((!(view is ViewGroup) || name != null && view.HasOnClickListeners) && (name != null || !string.IsNullOrEmpty(label)) && !InRow(view))
                text.Append($"{indent}{name ?? "-"} ({view.GetType().Name}){check} {label}\n");
        }

        /// <summary>A list whose children are its rows.</summary>
        public static bool IsList(View view) => view is RecyclerView || view is AbsListView;

        static bool InRow(View view) => view.Parent is View parent && (IsList(parent.Parent as View) || InRow(parent));

        static IEnumerable<View> Children(ViewGroup group) => Enumerable.Range(0, group.ChildCount).Select(group.GetChildAt);

        static IEnumerable<View> Walk(View view)
        {
            if (view == null || !view.IsShown)
                yield break;
            yield return view;
            if (view is ViewGroup group)
                foreach (var child in Children(group).SelectMany(Walk))
                    yield return child;
        }

        static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);
    }
}
