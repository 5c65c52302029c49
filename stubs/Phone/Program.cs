// Stand-in for the phone: the host's part. It loads the app as Android would (the [Application] class, then the
// MainLauncher activity), prints the screen in front and takes the user's typed input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace TORRINOR.Phone
{
    public static class Program
    {
        const string Help = "tap <id|text|parent/child> | type <id|text> <text> | pick <row> | menu [item] | scroll [list] | pull [id] | time <hh:mm> | back | up"
            + " | home | launch | notification <id> | link <url> | push <field>=<value> ... | token <token> | wait [s] | quit";

        public static void Main()
        {
            AndroidHost.Start(typeof(TORRINOR.Mobile.Android.TorrinorApp).Assembly);
            Console.WriteLine(Help);
            var opened = 0;
            var shown = 0;
            for (Settle(1); ; Settle(1))
            {
                // What the app handed to other apps (share sheet, e-mail, browser, store), and its toasts and snackbars, since the last command.
                opened = PrintSince(AndroidHost.Opened, opened, ">> opened: ");
                shown = PrintSince(AndroidHost.Messages, shown, "** ");
                Console.Write(Screen.Describe() + "> ");
                var words = (Console.ReadLine() ?? "quit").Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                var rest = string.Join(' ', words.Skip(1));
                try
                {
                    switch (words.FirstOrDefault())
                    {
                        case "tap": AndroidHost.Tap(Screen.Get<View>(rest)); break;
                        case "type": Type(words[1], words.Length > 2 ? words[2] : ""); break;
                        case "pick": Pick(int.Parse(words[1])); break;
                        case "menu": Menu(rest); break;
                        case "scroll": AndroidHost.ScrollToEnd(rest.Length > 0 ? Screen.Get<View>(rest) : Screen.Views.FirstOrDefault(Screen.IsList) ?? throw new InvalidOperationException("No list is on the screen.")); break;
                        case "pull": AndroidHost.Run(Pointed<SwipeRefreshLayout>(rest).Pull); break;
                        case "time": var time = TimeSpan.Parse(rest); AndroidHost.Run(() => ((TimePickerDialog)Screen.Dialog).UpdateTime(time.Hours, time.Minutes)); break;
                        case "back": AndroidHost.Back(); break;
                        case "up": AndroidHost.NavigateUp(); break;
                        case "home": AndroidHost.Home(); break;
                        case "launch": AndroidHost.OpenApp(); break;
                        case "notification": AndroidHost.TapNotification(int.Parse(rest)); break;
                        case "link": AndroidHost.OpenLink(rest); break;
                        case "push": AndroidHost.Push(Regex.Matches(rest, @"(\w+)=(.*?)(?=\s+\w+=|$)").ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value)); break;
                        case "token": AndroidHost.NewToken(rest); break;
                        case "wait": Settle(words.Length > 1 ? int.Parse(words[1]) : 3); break;
                        case "quit": return;
                        case null: break;
                        default: Console.WriteLine(Help); break;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("!! " + e.Message);
                }
            }
        }

        /// <summary>Prints the lines after the first <paramref name="printed"/>, each once; returns how many are printed now.</summary>
        static int PrintSince(IReadOnlyList<string> lines, int printed, string prefix)
        {
            foreach (var line in lines.Skip(printed))
                Console.WriteLine(prefix + line);
            return lines.Count;
        }

        static void Pick(int row)
        {
            if (Screen.Dialog is AlertDialog alert && alert.Items.Count > 0)
                AndroidHost.Run(() => alert.PickItem(row));
            else
                AndroidHost.Tap(Screen.Rows[row]);
        }

        /// <summary>Typing into a field on the screen, or into the toolbar's search box (then the keyboard's search key).</summary>
        static void Type(string key, string text)
        {
            if (Screen.Find(key) == null && MenuItems().FirstOrDefault(i => Named(i, key))?.ActionView is SearchView search)
                AndroidHost.Run(() => search.SetQuery(text, true));
            else
                AndroidHost.Type(Screen.Get<TextView>(key), text);
        }

        static void Menu(string item)
        {
            var items = MenuItems();
            if (item.Length == 0)
                items.ForEach(i => Console.WriteLine($"  {AndroidHost.IdName(i.ItemId)}: {i.TitleFormatted}"));
            else
                AndroidHost.SelectMenuItem(items.First(i => Named(i, item)));
        }

        /// <summary>The visible items of the popup menu showing, else of the options menu.</summary>
        static List<IMenuItem> MenuItems()
        {
            var menu = AndroidHost.Popup?.Menu ?? AndroidHost.OptionsMenu();
            return Enumerable.Range(0, menu?.Size() ?? 0).Select(menu.GetItem).Where(i => i.IsVisible).ToList();
        }

        static bool Named(IMenuItem item, string key) => item.TitleFormatted?.ToString() == key || AndroidHost.IdName(item.ItemId) == key;

        /// <summary>The view with this id or text, or with none given the first of its kind on the screen.</summary>
        static T Pointed<T>(string key) where T : View =>
            key.Length > 0 ? Screen.Get<T>(key) : Screen.Views.OfType<T>().FirstOrDefault() ?? throw new InvalidOperationException($"No {typeof(T).Name} is on the screen.");

        /// <summary>Gives the app's background work a moment, then lets the UI thread catch up.</summary>
        static void Settle(int seconds)
        {
            Thread.Sleep(seconds * 1000);
            AndroidHost.Run(() => { });
        }
    }
}
