// Stand-in for the phone: the host's part. It loads the app as Android would (the [Application] class, then the
// MainLauncher activity), prints the screen in front and takes the user's typed input.
using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Widget;

namespace TORRINOR.Phone
{
    public static class Program
    {
        const string Help = "tap <id|text> | type <id|text> <text> | pick <row> | menu [item] | back | up | wait [s] | quit";

        public static void Main()
        {
            AndroidHost.Start(typeof(TORRINOR.Mobile.Android.TorrinorApp).Assembly);
            Console.WriteLine(Help);
            for (Settle(1); ; Settle(1))
            {
                Console.Write(Screen.Describe() + "> ");
                var words = (Console.ReadLine() ?? "quit").Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    switch (words.FirstOrDefault())
                    {
                        case "tap": AndroidHost.Tap(Screen.Get<Android.Views.View>(string.Join(' ', words.Skip(1)))); break;
                        case "type": AndroidHost.Type(Screen.Get<TextView>(words[1]), words.Length > 2 ? words[2] : ""); break;
                        case "pick": Pick(int.Parse(words[1])); break;
                        case "menu": Menu(string.Join(' ', words.Skip(1))); break;
                        case "back": AndroidHost.Back(); break;
                        case "up": AndroidHost.NavigateUp(); break;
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

        static void Pick(int row)
        {
            if (Screen.Dialog is AlertDialog alert && alert.Items.Count > 0)
                AndroidHost.Run(() => alert.PickItem(row));
            else
                AndroidHost.Tap(Screen.Rows[row]);
        }

        static void Menu(string item)
        {
            var menu = AndroidHost.Popup?.Menu ?? AndroidHost.OptionsMenu();
            var items = Enumerable.Range(0, menu?.Size() ?? 0).Select(menu.GetItem).Where(i => i.IsVisible).ToList();
            if (item.Length == 0)
                items.ForEach(i => Console.WriteLine($"  {AndroidHost.IdName(i.ItemId)}: {i.TitleFormatted}"));
            else
                AndroidHost.SelectMenuItem(items.First(i => i.TitleFormatted?.ToString() == item || AndroidHost.IdName(i.ItemId) == item));
        }

        /// <summary>Gives the app's background work a moment, then lets the UI thread catch up.</summary>
        static void Settle(int seconds)
        {
            Thread.Sleep(seconds * 1000);
            AndroidHost.Run(() => { });
        }
    }
}
