/*
 * End-to-end xUnit tests that drive the Android app through AndroidHost against the backend server
 * held by the shared PhoneApp fixture. Tests seed or change server data under Data.Sync, reach
 * screens through the navigation drawer, and poll with Until until the UI has caught up. Screens
 * are read as text: Rows and Text flatten each shown child view into pieces joined by " | ", and
 * Appointments pulls appointment numbers out of that text. The app and server live for the whole
 * run, so tests that change shared settings or data undo the change in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Android.Screens;
using TORRINOR.Mobile.Android.Screens.Calls;
using TORRINOR.Mobile.Android.Screens.Expenses;
using TORRINOR.Mobile.Android.Screens.Interpreter;
using TORRINOR.Mobile.Android.Screens.Note;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.UIController.Managers;
using TORRINOR.Mobile.UIController.Models.Dialogs;
using TORRINOR.Phone;
using Xunit;
using Id = TORRINOR.Mobile.Android.Resource.Id;

namespace TORRINOR.Tests
{
    /// <summary>Notes, expenses, call history, web links and app updates, as the interpreter Anna uses them.</summary>
    [Collection("phone")]
    public class NotesExpensesTests
    {
        /// <summary>
        /// Shared across every test in the "phone" collection, so server data, sign-in and open
        /// screens carry over from one test to the next.
        /// </summary>
        readonly PhoneApp _app;

        public NotesExpensesTests(PhoneApp app) => _app = app;

        [Fact]
        public async Task AllNotesListTheAppointmentsWithTheirLatestNotesAndSearchAndSortThem()
        {
            // Added before the list is opened, so 5006 holds the newest note and comes first in
            // the default order.
            await _app.Server.NewNote(5006, "The insurer sent the forms.");
            Open<AllNotesScreen>("Notes");
            Until(() => Appointments("lvNotes").Length == 3);
            var byLatestNote = Appointments("lvNotes");
            Tap("btnSorting");
            // The sort label alone can show before the list reloads, so the wait also requires
            // 5003 in first place before the order is read.
            Until(() => Screen.Find("Sorted by appointment date") != null && Appointments("lvNotes")[0] == "5003");
            var byDate = Appointments("lvNotes");
            Search("consent");
            Until(() => Appointments("lvNotes").Length == 1);

            Assert.Equal("Notes", Screen.Get<TextView>("title").Text);
            Assert.Equal("5006", byLatestNote[0]);
            Assert.Equal(new[] { "5003", "5005", "5006" }, byDate);
            // The search leaves one appointment, yet row 1 is read. Rows counts every shown child,
            // and row 0 has no appointment number, so Appointments drops it.
            Assert.Contains("5005 | Norlaro Interpreting", Rows("lvNotes")[1]);
            Assert.Contains("Please bring the consent form.", Rows("lvNotes")[1]);
        }

        [Fact]
        public async Task ANoteThatArrivesOnAllNotesIsListedWhenItsSnackbarsRefreshIsTapped()
        {
            Open<AllNotesScreen>("Notes");
            Until(() => Appointments("lvNotes").Length == 3);
            // This note arrives after the list has loaded, so the list does not show it until the
            // snackbar's Refresh is tapped.
            await _app.Server.NewNote(5003, "Gate B is closed today.");
            Until(() => Screen.Find("Refresh") != null);
            Tap("Refresh");
            Until(() => Rows("lvNotes").Any(r => r.Contains("Gate B is closed today.")));
            // The snackbar goes away once its refresh has been applied.
            Assert.Null(Screen.Find("Refresh"));
        }

        [Fact]
        public async Task ANoteSentFromTheAppointmentsNotesReachesTheServerAndANewNoteCountsOnTheNotesBadge()
        {
            Open<AllNotesScreen>("Notes");
            Reply("5005");
            // The draft is typed before the incoming note, so the assertion below can check that
            // the refresh keeps unsent text.
            Type("et_reply", "Running ten minutes late.");
            await _app.Server.NewNote(5005, "Use the side entrance.", 3);
            Until(() => Rows("lv_notes").Any(r => r.EndsWith("Use the side entrance.")));
            Assert.Equal("Running ten minutes late.", Screen.Get<EditText>("et_reply").Text); // kept while a note arrives
            Tap("btn_send");
            Until(() => Rows("lv_notes").Any(r => r.EndsWith("Running ten minutes late.")));
            // The server mutates Data.Notes on its own threads, so every read of Data is taken
            // under Data.Sync.
            lock (_app.Server.Data.Sync)
                Assert.Contains(_app.Server.Data.Notes, n => n.AppointmentId == 5005 && n.UserAccountId == 1 && n.Text == "Running ten minutes late.");

            Home();
            // Badge opens the drawer. The count is taken after returning Home, so the note that
            // arrives next is the only change.
            var before = Badge("Notes");
            await _app.Server.NewNote(5005, "The ward moved to floor 4.", 3);
            Until(() => Badge("Notes") == before + 1);
            Assert.Equal(0, Badge("Expenses"));
        }

        [Fact]
        public void AnAppointmentsNotesShowTheNewestPageOldestFirstAndPullingDownPrependsTheOlderOnes()
        {
            // The CreatedDate offsets run from 59 minutes ago (note 01) to 36 minutes ago (note
            // 24), so note 24 is the newest of these.
            lock (_app.Server.Data.Sync)
                for (var i = 1; i <= 24; i++)
                    _app.Server.Data.Notes.Add(new Server.Note { Id = 70100 + i, AppointmentId = 5003, UserAccountId = 3, Text = $"Paging note {i:00}", CreatedDate = DateTime.UtcNow.AddMinutes(i - 60) });
            Open<AllNotesScreen>("Notes");
            Reply("5003");
            // The first page is the newest 20 notes: 05 to 24, shown oldest first.
            Until(() => Notes().Count == 20);
            var firstPage = Notes();
            // Pull has to run on the UI thread, which is why it goes through AndroidHost.Run.
            AndroidHost.Run(Screen.Get<Android.Support.V4.Widget.SwipeRefreshLayout>("swipe_refresh_layout").Pull);
            Until(() => Notes().Count == 25);

            Assert.Equal(Enumerable.Range(5, 20).Select(i => $"Paging note {i:00}"), firstPage);
            Assert.Equal(new[] { "Parking is at the back of the school.", "Paging note 01" }, Notes().Take(2));
            // Once nothing older is left to load, pull-to-refresh is disabled.
            Assert.False(Screen.Get<View>("swipe_refresh_layout").Enabled);
        }

        [Fact]
        public void AllExpensesListTheAppointmentsAndFilterAndSearchThem()
        {
            Open<AllExpensesScreen>("Expenses");
            Until(() => Appointments("rv_appointments").Length >= 6);
            var all = Rows("rv_appointments");
            Tap("cv_with_expenses");
            Until(() => Appointments("rv_appointments").Length == 2);
            // Sorted because only which appointments pass the filter matters here, not their
            // order.
            var withExpenses = Appointments("rv_appointments").OrderBy(x => x);
            Search("5006", true);
            Until(() => Appointments("rv_appointments").Length == 1);

            Assert.Contains(all, r => r.Contains("5006 | $25.36") && r.EndsWith("2 Expenses"));
            Assert.Equal(new[] { "5005", "5006" }, withExpenses);
            Assert.Equal(new[] { "5006" }, Appointments("rv_appointments"));
        }

        [Fact]
        public void AllExpensesLoadTheNextPageWhenScrolledToTheEnd()
        {
            List<int> added;
            lock (_app.Server.Data.Sync)
            {
                var data = _app.Server.Data;
                // Tops the user-1 appointments in states 5 to 7 up to exactly 30. For example, if
                // 6 already exist, 24 ids are added: 5960 to 5983, starting 40 down to 17 days
                // ago.
                added = Enumerable.Range(5960, 30 - data.Appointments.Count(a => a.StateId >= 5 && a.StateId <= 7 && data.IsAssigned(a, data.UserById(1)))).ToList();
                foreach (var id in added)
                    data.Appointments.Add(new Server.Appointment { Id = id, AccountUniqueId = id.ToString(), StateId = 7, CommunicationTypeId = 2,
                        StartTime = DateTime.UtcNow.AddDays(id - 6000), EndTime = DateTime.UtcNow.AddDays(id - 6000), Interpreters = { new Server.AppointmentInterpreter { UserAccountId = 1, StatusId = 5 } } });
            }
            try
            {
                Open<AllExpensesScreen>("Expenses");
                // A first page of 20 means the second page, loaded by scrolling, must bring the
                // remaining 10.
                Until(() => Appointments("rv_appointments").Length == 20);
                AndroidHost.ScrollToEnd(Screen.Get<View>("rv_appointments"));
                Until(() => Appointments("rv_appointments").Length == 30);
                // Counting distinct numbers shows the second page did not repeat rows from the
                // first.
                Assert.Equal(30, Appointments("rv_appointments").Distinct().Count());
            }
            finally
            {
                // Removed in finally, because the server data outlives this test.
                lock (_app.Server.Data.Sync)
                    _app.Server.Data.Appointments.RemoveAll(a => added.Contains(a.Id));
            }
        }

        [Fact]
        public void AnExpenseAddedWithAReceiptPhotoReachesTheServerAndCanBeEdited()
        {
            NewExpense("5005");
            PickCategory("Parking");
            Type("et_vendor", "Garage B");
            Type("et_amount", "7.25");
            Tap("iv_photo");
            Tap("Take photo");
            // Create is only tapped once the view model holds a photo to upload.
            Until(() => ((ExpenseScreen)AndroidHost.Current).ViewModel.HasReceiptToUpload);
            Tap("Create");
            Until(() => AndroidHost.Current is AppointmentExpensesScreen && Rows("vExpensesContainer").Count == 2);
            var added = Expense(e => e.Vendor == "Garage B");
            // The values are copied into a tuple now, because the later save changes the amount to
            // 9.
            var asAdded = (added.CategoryId, added.Amount, added.Receipt?.Length > 0);

            // The row is matched by its expense id, not by its position in the list.
            AndroidHost.Tap(Row("vExpensesContainer", r => ((ExpenseItemView)r).ExpenseId == added.Id));
            Until(() => AndroidHost.Current is ExpenseScreen && Screen.Get<EditText>("et_amount").Text == "7.25");
            Type("et_amount", "9");
            Tap("Save");
            Until(() => AndroidHost.Current is AppointmentExpensesScreen && Expense(e => e.Id == added.Id).Amount == 9m);

            Assert.Equal((2, 7.25m, true), asAdded);
        }

        [Fact]
        public void ANewExpenseIsRefusedWithoutItsCategoryDistanceOrAmountAndByDistanceTheServerPricesIt()
        {
            NewExpense("5003");
            // Create with nothing filled in gives the category refusal. After Mileage, the
            // distance refusal. After switching to entry by amount, the amount refusal.
            var refusals = new List<string> { Refusal() };
            PickCategory("Mileage");
            refusals.Add(Refusal());
            Tap("btn_by_amount");
            refusals.Add(Refusal());
            Tap("btn_by_mile");
            Type("et_distance", "10");
            Tap("Create");
            Until(() => AndroidHost.Current is AppointmentExpensesScreen && Expense(e => e.AppointmentId == 5003) != null);
            var mileage = Expense(e => e.AppointmentId == 5003);

            Assert.Equal(new[] { "Category is required.", "Distance is required.", "Amount is required." }, refusals);
            // The amount is set by the server from the distance alone: 10 gives 5.80, which is
            // 0.58 per unit.
            Assert.Equal((1, 10m, 5.80m), (mileage.CategoryId, mileage.Distance.Value, mileage.Amount));
        }

        [Fact]
        public void AnExpensesReceiptDownloadsToTheDownloadsFolderAndTheExpenseCanBeDeleted()
        {
            var receipt = new byte[] { 1, 2, 3, 4 };
            var meals = Expense(e => e.Id == 8003);
            lock (_app.Server.Data.Sync)
                (meals.Receipt, meals.ReceiptName, meals.ReceiptImageKey, meals.HasReceipt) = (receipt, "cafe.png", "receipt-8003", true);
            OpenAppointmentExpenses("5006");
            AndroidHost.Tap(Row("vExpensesContainer", r => ((ExpenseItemView)r).ExpenseId == 8003));
            Until(() => AndroidHost.Current is ExpenseScreen && Screen.Get<EditText>("et_vendor").Text == "Harbor Cafe");
            Tap("iv_photo");
            Tap("Download photo");
            Until(() => AndroidHost.Messages.LastOrDefault() == "Downloaded.");
            // The folder path is read here, before the expense is deleted.
            var downloads = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath;
            Tap("btn_delete");
            Tap("Delete");
            Until(() => AndroidHost.Current is AppointmentExpensesScreen && Rows("vExpensesContainer").Count == 1);

            // The downloaded file name is built from the ReceiptImageKey set above.
            Assert.Equal(receipt, System.IO.File.ReadAllBytes(downloads + "/receipt-8003-512.png"));
            Assert.Null(Expense(e => e.Id == 8003));
        }

        [Fact]
        public void TheCallHistoryListsMyCallsNewestFirst()
        {
            Open<AllCallsScreen>("Calls");
            Until(() => Rows("rvCalls").Count >= 2);
            var rows = Rows("rvCalls");
            // Finds the row index of the 8-minute call and of the 12-minute call. FindIndex gives
            // -1 when a row is missing.
            var minutes = new[] { "08", "12" }.Select(m => rows.FindIndex(r => r.StartsWith("English > Spanish | Medical |") && r.EndsWith($"| 00:{m}:00")));

            // Passes only if the 8-minute call is listed above the 12-minute one. A missing row
            // fails it: -1 is below 0, or the range ends below 0.
            Assert.InRange(minutes.First(), 0, minutes.Last() - 1);
        }

        [Fact]
        public void AWebLinkOpensTheAppointmentTheCallLogsOrElseTheApp()
        {
            Home();
            void Open(string path)
            {
                AndroidHost.OpenLink("https://app.norlaro.example/app/interpreter/" + path);
                // Waits until the redirect and splash screens have left the stack, so the screen
                // the link leads to is the one being read.
                Until(() => !AndroidHost.Activities.Any(a => a is UriRedirectScreen or SplashScreen));
            }
            // Select is lazy, so each link is opened only while Assert.Equal enumerates this
            // sequence, once per path, in order.
            var opened = new[] { "viewer/appointment/5005", "dashboard/call-logs", "viewer/appointment/5005/", "settings" }.Select(path =>
            {
                Open(path);
                // Records the screen stack and the appointment_id extra of the top screen. When
                // the extra is absent, 0 is reported.
                var screens = string.Join(",", AndroidHost.Activities.Select(a => a.GetType().Name)) + " " + AndroidHost.Current.Intent.GetIntExtra("appointment_id", 0);
                Home();
                return screens;
            });

            // Only the exact appointment path and the call-logs path open a screen above Home. The
            // path with a trailing slash and settings leave Home alone.
            Assert.Equal(new[] { "InterpreterHomeScreen,AppointmentInfoScreen 5005", "InterpreterHomeScreen,AllCallsScreen 0", "InterpreterHomeScreen 0", "InterpreterHomeScreen 0" }, opened);

            // A link to another appointment reuses the open appointment screen, which then shows that appointment.
            Open("viewer/appointment/5003");
            Open("viewer/appointment/5005");
            PhoneApp.Shown<TextView>("APPOINTMENT #5005");
            Home();
        }

        [Fact]
        public void AnOutdatedAppOffersTheStoreOnHomeAndAnIncompatibleOneOnlyTheStoreOnEveryScreen()
        {
            // One entry per version case: whether the dialog offered Cancel, and which store link
            // Update opened.
            var cancel = new List<bool>();
            var store = new List<string>();
            try
            {
                // The first: build 70000 must not read as 1.0.1(4464), the latest
                foreach (var (build, latest, compatible) in new[] { ("70000", "1.0.1(4464)", "1.0.0(1)"), ("1", "1.2.0(7)", "1.0.0(1)"), ("1", "1.2.0(7)", "1.1.0(1)") })
                {
                    Xamarin.Essentials.AppInfo.BuildString = build;
                    Versions(latest, compatible);
                    Xamarin.Essentials.Connectivity.Set(Xamarin.Essentials.NetworkAccess.None);
                    Xamarin.Essentials.Connectivity.Set(Xamarin.Essentials.NetworkAccess.Internet);
                    // The Update dialog is awaited after Back returns to Home from Calls.
                    Open<AllCallsScreen>("Calls");
                    AndroidHost.Back();
                    Until(() => Screen.Describe().Contains("-- dialog: Update available"));
                    // Cancel is shown only when the build is outdated but still compatible. The
                    // third case raises the compatible version above build 1, so no Cancel.
                    cancel.Add(Screen.Find("Cancel") != null);
                    Tap("Update");
                    store.Add(AndroidHost.Opened.Last());
                    Until(() => Screen.Dialog == null);
                }
                // After the incompatible case, opening another screen must again offer Update.
                Drawer<AllCallsScreen>("Calls");
                Until(() => Screen.Find("Update") != null);
            }
            finally
            {
                Xamarin.Essentials.AppInfo.BuildString = "1";
                Versions("1.0.0(1)", "1.0.0(1)");
                // Without dropping the stored incompatibility dialogs, later tests would keep
                // meeting the update prompt.
                AndroidHost.Run(() => IoCHelper.Resolve<IDialogStorage>().DropAll<AppIncompatibilityDialogModel>());
            }
            Assert.Equal(new[] { true, true, false }, cancel);
            Assert.All(store, o => Assert.EndsWith("details?id=" + AndroidHost.PackageName, o));
        }

        [Fact]
        public void TheNotificationWarningShowsOncePerLaunchAndNeverAfterDontShowAgain()
        {
            Home();
            var appInfo = IoCHelper.Resolve<IAppInfoService>();
            // This manager is built around a provider that reports notifications as denied, so the
            // warning is due on every check.
            var manager = new PermissionManager(IoCHelper.Resolve<IDialogStorage>(), new NotificationsOff(), appInfo);
            bool? Launch()
            {
                // Clearing this flag makes the next check behave like a new app launch.
                appInfo.Instance.IsNotificationPermissionWarningShown = false;
                return AndroidHost.Run(manager.CheckNotificationPermission);
            }
            try
            {
                Launch();
                Until(() => Screen.Find("Don't Show Again") != null);
                // The warning is already shown in this launch, so a second check does not show it
                // again. It returns false, as asserted below.
                var sameLaunch = AndroidHost.Run(manager.CheckNotificationPermission);
                Tap("Don't Show Again");

                Assert.Equal((false, false), (sameLaunch, Launch()));
                Assert.Null(Screen.Dialog);
            }
            finally
            {
                // The choice is saved in the app's stored settings, so it is reset and saved for
                // later tests.
                appInfo.Instance.DontShowNotificationPermissionWarning = false;
                appInfo.Save();
            }
        }

        sealed class NotificationsOff : IPermissionProvider
        {
            /// <summary>
            /// Notifications report as denied, while audio and camera report as granted.
            /// </summary>
            public bool? NotificationPermissionGranted => false;
            public bool? AudioPermissionGranted => true;
            public bool? CameraPermissionGranted => true;
        }

        void Versions(string latest, string compatible)
        {
            // Updates every versions entry in the server settings, so each platform entry reports
            // the same versions.
            lock (_app.Server.Data.Sync)
                foreach (var v in _app.Server.Data.Settings.Versions)
                    (v.LatestVersion, v.CompatibleVersion) = (latest, compatible);
        }

        /// <summary>
        /// Returns the live server object, or null when no expense matches.
        /// </summary>
        Server.Expense Expense(Func<Server.Expense, bool> which)
        {
            lock (_app.Server.Data.Sync)
                return _app.Server.Data.Expenses.FirstOrDefault(which);
        }

        void OpenAppointmentExpenses(string appointment)
        {
            Open<AllExpensesScreen>("Expenses");
            Until(() => Appointments("rv_appointments").Contains(appointment));
            // Taps the card inside the row, not the row itself.
            AndroidHost.Tap(Row("rv_appointments", r => Text(r).Contains(appointment)).FindViewById(Id.card_view));
            Until(() => AndroidHost.Current is AppointmentExpensesScreen && Screen.Get<TextView>("tvAppointmentId").Text?.Contains(appointment) == true);
        }

        void NewExpense(string appointment)
        {
            OpenAppointmentExpenses(appointment);
            Tap("fabAdd");
            Until(() => AndroidHost.Current is ExpenseScreen && Screen.Find("Create") != null);
        }

        static void PickCategory(string name)
        {
            Tap("et_category");
            var menu = AndroidHost.Popup.Menu;
            // Menu items are read on the UI thread. First throws if no item has this title.
            AndroidHost.SelectMenuItem(AndroidHost.Run(() => Enumerable.Range(0, menu.Size()).Select(menu.GetItem).First(i => i.TitleFormatted == name)));
        }

        static string Refusal()
        {
            // Each call taps Create, reads the refusal dialog's trimmed message, and closes it
            // with OK.
            Tap("Create");
            Until(() => Screen.Dialog is AlertDialog);
            var message = AndroidHost.Run(() => ((AlertDialog)Screen.Dialog).Message.Trim());
            Tap("OK");
            return message;
        }

        /// <summary>The drawer item's badge number (0: none); opens the drawer.</summary>
        static int Badge(string item)
        {
            // Opens the drawer, so the caller is left with the drawer open.
            AndroidHost.NavigateUp();
            var badge = Row("lst_menu_items", r => Text(r).StartsWith(item)).FindViewById<TextView>(Id.tv_badge);
            // A hidden badge, or one whose text is not a number, counts as 0.
            return AndroidHost.Run(() => badge.IsShown && int.TryParse(badge.Text, out var n) ? n : 0);
        }

        /// <summary>Signs Anna in, goes back to Home, and opens this drawer item.</summary>
        void Open<T>(string item) where T : Activity
        {
            // Starting from Home keeps every drawer navigation on the same path.
            Home();
            Drawer<T>(item);
        }

        /// <summary>Taps the drawer item (again if Home's load rebuilt the drawer under the finger).</summary>
        static void Drawer<T>(string item) where T : Activity
        {
            AndroidHost.NavigateUp();
            // The first pass waits 0 ms and taps at once. Later passes wait 2000 ms, then 4000 ms,
            // for the screen before tapping again. That makes at most three taps, followed by
            // Until's own 15-second wait.
            for (var i = 0; i < 3 && !System.Threading.SpinWait.SpinUntil(() => AndroidHost.Run(() => AndroidHost.Current is T), i * 2000); i++)
                AndroidHost.Tap(Row("lst_menu_items", r => Text(r).StartsWith(item)));
            Until(() => AndroidHost.Current is T);
        }

        void Home()
        {
            // Backs out one screen at a time, at most six, waiting for each to change. It stops
            // early at Home or once signed out, since SignIn takes over from there.
            for (var i = 0; i < 6 && AndroidHost.Current is not InterpreterHomeScreen && IoCHelper.Resolve<IUserService>().IsAuthenticated; i++)
            {
                var current = AndroidHost.Current;
                AndroidHost.Back();
                Until(() => AndroidHost.Current != current);
            }
            // If this user is already signed in and on Home, SignIn only closes dialogs and
            // screens above Home.
            _app.SignIn("anna@example.com");
        }

        static void Search(string text, bool submit = false)
        {
            // The search item is looked up and expanded before its SearchView gets the query.
            // Submitting is optional, because some lists filter as you type.
            var item = AndroidHost.Run(() => AndroidHost.OptionsMenu().FindItem(Id.action_search));
            AndroidHost.SelectMenuItem(item);
            AndroidHost.Run(() => ((SearchView)item.ActionView).SetQuery(text, submit));
        }

        /// <summary>Opens the appointment's notes through the Reply of its row in all notes.</summary>
        static void Reply(string appointment)
        {
            Until(() => Appointments("lvNotes").Contains(appointment));
            // The "#" prefix keeps, for example, 5003 from matching some other number that merely
            // contains it.
            AndroidHost.Tap(Row("lvNotes", r => Text(r).Contains("#" + appointment)).FindViewById(Id.btnReply));
            Until(() => AndroidHost.Current is AppointmentNotesScreen && Screen.Find("APPOINTMENT #" + appointment) != null);
        }

        /// <summary>
        /// Keeps the text after the last " | " of each row that has a separator, which is the last
        /// shown text piece of each note.
        /// </summary>
        static List<string> Notes() => Rows("lv_notes").Where(r => r.Contains(" | ")).Select(r => r.Substring(r.LastIndexOf(" | ") + 3)).ToList();

        /// <summary>
        /// The spaces around "#" are optional, so both "APPOINTMENT #5005" and "APPOINTMENT # 5005"
        /// match. Rows without a number are dropped.
        /// </summary>
        static string[] Appointments(string list) => Rows(list).Select(r => System.Text.RegularExpressions.Regex.Match(r, @"APPOINTMENT ?# ?(\d+)").Groups[1].Value).Where(n => n.Length > 0).ToArray();

        static void Tap(string key) => AndroidHost.Tap(Screen.Get<View>(key));

        static void Type(string key, string text) => AndroidHost.Type(Screen.Get<TextView>(key), text);

        static void Until(Func<bool> condition) => PhoneApp.Until(condition);

        /// <summary>
        /// First throws when no shown row matches, which fails the test with that exception.
        /// </summary>
        static View Row(string list, Func<View, bool> which) => AndroidHost.Run(() => Children(Screen.Get<ViewGroup>(list)).First(which));

        static List<string> Rows(string list) => AndroidHost.Run(() => Children(Screen.Get<ViewGroup>(list)).Select(Text).ToList());

        /// <summary>
        /// Only shown children count, so hidden views never show up in Rows or Text.
        /// </summary>
        static IEnumerable<View> Children(ViewGroup group) => Enumerable.Range(0, group.ChildCount).Select(group.GetChildAt).Where(v => v.IsShown);

        /// <summary>
        /// TextView is tested first, so buttons, which are TextViews, give their own text. Groups
        /// are flattened depth-first with empty pieces skipped, and any other view gives an empty
        /// string.
        /// </summary>
        static string Text(View view) => view is TextView t ? t.Text ?? "" :
            view is ViewGroup g ? string.Join(" | ", Children(g).Select(Text).Where(s => s.Length > 0)) : "";
    }
}
