using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Android.Screens.Appointment;
using TORRINOR.Mobile.Android.Screens.Interpreter;
using TORRINOR.Phone;
using TORRINOR.Server;
using Xunit;
using AppointmentPrivacyPropertyEnum = TORRINOR.Mobile.Domain.Models.Appointment.AppointmentPrivacyPropertyEnum;

namespace TORRINOR.Tests
{
    /// <summary>anna's appointments 5001-5008: each test sets the states it needs and puts them back as seeded.</summary>
    [Collection("phone")]
    public class AppointmentTests : IDisposable
    {
        /// <summary>
        /// The user id that Slot, Mine, Dispose and the scheduled-call test all use for the
        /// signed-in interpreter.
        /// </summary>
        const int Anna = 1;
        readonly PhoneApp _app;
        /// <summary>
        /// Run by Dispose in the order added, so the constructor's snapshot restores come first and
        /// a test's own extra restores (such as 5006's phone) run after them.
        /// </summary>
        readonly List<Action> _restore = new List<Action>();
        /// <summary>
        /// Set only by the scheduled-call test, so that Dispose can take its call record out of the
        /// Store again.
        /// </summary>
        Call _call;

        public AppointmentTests(PhoneApp app)
        {
            _app = app;
            Change(d =>
            {
                // ToList copies the matching appointments (ids 5001 to 5008) before the loop adds
                // closures that keep references to them.
                foreach (var a in d.Appointments.Where(a => a.Id > 5000 && a.Id < 5009).ToList())
                {
                    // The two signature lists are copied, so a later Add to the appointment's own
                    // list (as Signed does) leaves the snapshot unchanged and the restore puts
                    // back the old contents.
                    var (state, start, end, started, ended, signatures, required) = (a.StateId, a.StartTime, a.EndTime, a.StartTimeConfirmedDate,
                        a.EndTimeConfirmedDate, a.Signatures.ToList(), a.SignaturesRequired.ToList());
                    // Each slot is kept as the object itself plus its status, so the restore
                    // writes into the same AppointmentInterpreter instances.
                    var slots = a.Interpreters.Select(i => (i, i.StatusId)).ToList();
                    _restore.Add(() =>
                    {
                        (a.StateId, a.StartTime, a.EndTime, a.StartTimeConfirmedDate, a.EndTimeConfirmedDate) = (state, start, end, started, ended);
                        (a.Signatures, a.SignaturesRequired, a.InterpreterUnavailable) = (signatures, required, false);
                        // IsJoined and InterpreterUnavailable are not snapshotted: they are reset
                        // to false, which is the value the tests assume as seeded.
                        slots.ForEach(s => (s.i.StatusId, s.i.IsJoined) = (s.StatusId, false));
                    });
                }
            });
        }

        public void Dispose()
        {
            Change(d =>
            {
                // The restores run inside the same lock as the removals, so the server never sees
                // a half-restored Store.
                _restore.ForEach(r => r());
                d.Calls.Remove(_call);
                // Removes the 21 completed appointments that the Pending test adds as 5900+1 to
                // 5900+21.
                d.Appointments.RemoveAll(a => a.Id > 5900 && a.Id < 5922);
            });
            // Runs after the lock is released and blocks until the server has sent type 3 to Anna,
            // so the next test starts from data the app has been told to reload.
            _app.Server.UpdateData(Anna, 3).Wait();
        }

        [Fact]
        public void TheCallsTabListsMyAppointmentsByFilterAndRefreshes()
        {
            // State 3 with slot status 1 places 5001 under Invitations, and state 4 with status 4
            // places 5002 under Accepted.
            Set(5001, 3, 1);
            Set(5002, 4, 4);
            Home("Calls");
            Refresh();
            Tap("Invitations");
            ShowsOnly(5001);
            Tap("Accepted");
            ShowsOnly(5002);

            // Switching filters does not reload the list, so 5002 is still missing until Refresh
            // fetches it again as an invitation.
            Set(5002, 3, 1);
            Tap("Invitations");
            ShowsOnly(5001);
            Refresh();
            ShowsOnly(5001, 5002);
        }

        [Fact]
        public void ThePendingTabPagesTheCompletedAppointmentsAndListsThoseNeedingAction()
        {
            var completed = Locked(d =>
            {
                // Adds completed appointments (state 7, Anna's slot status 5) that start 6 to 26
                // days ago, one hour each, enough to need a second page.
                for (var i = 1; i <= 21; i++)
                    d.Appointments.Add(new Appointment
                    {
                        Id = 5900 + i, AccountUniqueId = (5900 + i).ToString(), StateId = 7, CommunicationTypeId = 2,
                        StartTime = DateTime.UtcNow.AddDays(-i - 5), EndTime = DateTime.UtcNow.AddDays(-i - 5).AddHours(1),
                        Interpreters = { new AppointmentInterpreter { UserAccountId = Anna, StatusId = 5 } }
                    });
                // The expected Completed list is every one of Anna's appointments in state 7 or
                // later that NeedsAction rejects, sorted by id like the on-screen ids below.
                return Mine(d, a => a.StateId >= 7 && !d.NeedsAction(a));
            });
            var needAction = Locked(d => Mine(d, a => d.NeedsAction(a)));
            Home("Pending");
            Tap("Completed");
            // The first load stops at 20 rows, and only scrolling the list to its end brings in
            // the rest.
            PhoneApp.Until(() => Ids().Length == 20);
            AndroidHost.ScrollToEnd(Screen.Views.OfType<ListView>().First());
            PhoneApp.Until(() => Ids().Length == completed.Length);
            Assert.Equal(completed, Ids().OrderBy(x => x));

            Tap("Action required");
            PhoneApp.Until(() => Ids().OrderBy(x => x).SequenceEqual(needAction));
        }

        [Fact]
        public void AnAppointmentShowsItsGeneralDetailsAndUploadsTabs()
        {
            Signed(5006);
            // Gives 5006 a requestor phone but hides the client number, so tapping the phone row
            // further down must not dial it.
            Change(d => (d.AppointmentById(5006).RequestorPhone, d.AppointmentById(5006).HiddenPrivacyProperties) = ("+15550100003", new List<int> { (int)AppointmentPrivacyPropertyEnum.ClientNumber }));
            _restore.Add(() => (_app.Server.Data.AppointmentById(5006).RequestorPhone, _app.Server.Data.AppointmentById(5006).HiddenPrivacyProperties) = (null, new List<int>()));
            Open(5006, "Pending", "Completed");

            Assert.Equal(("completed", "Dr. Carla Diaz", "Harbor Insurance"), (Text("appointment_status"), Text("requestor_name"), Text("address")));
            var culture = AndroidHost.Run(() => CultureInfo.CurrentCulture);
            // Under de-DE, 40.74 would print as 40,74, so the map link asserted below shows the
            // coordinates were formatted independently of the culture.
            AndroidHost.Run(() => CultureInfo.CurrentCulture = new CultureInfo("de-DE")); // a comma as decimal separator
            // The finally block puts back the original culture, so that a failed tap cannot leave
            // later tests running under de-DE.
            try { Tap("address"); }
            finally { AndroidHost.Run(() => CultureInfo.CurrentCulture = culture); }
            // %2C, %28 and %29 are the URL escapes of the comma and the parentheses around the
            // place name.
            Assert.Contains("q=40.74%2C-74.03%28Harbor%20Insurance%29", AndroidHost.Opened.Last());
            Tap("Details");
            Assert.Equal("Insurance interview", PhoneApp.Shown<TextView>("lblSubject").Text);
            Tap("trRequestorPhone");
            Assert.DoesNotContain(AndroidHost.Opened, o => o.Contains("+15550100003")); // hidden for privacy, so not dialed
            Tap("Uploads");
            // The Uploads tab lists the signature that Signed added; its row text starts with the
            // signer's name.
            PhoneApp.Until(() => Screen.Rows.Any(r => RowText(r).StartsWith("Carla Diaz | ")));
            AndroidHost.Back();
        }

        [Fact]
        public void AnInvitationIsAcceptedAfterTheUnavailableWarningOrDeclinedAfterItsConfirmation()
        {
            Set(5001, 3, 1);
            // With InterpreterUnavailable set, accepting first shows a warning dialog that must be
            // confirmed.
            Change(d => d.AppointmentById(5001).InterpreterUnavailable = true);
            Open(5001, "Calls", "Invitations");
            Tap("Accept");
            PhoneApp.Until(() => Screen.Dialog is AlertDialog a && a.Message.Contains("unavailable"));
            Confirm("Accept");
            PhoneApp.Until(() => Screen.Find("Cancel Participation") != null);
            // Accepting moves both the appointment and Anna's slot to 4, which is the Accepted
            // pair that the first test sets.
            Assert.Equal((4, 4), Locked(d => (d.AppointmentById(5001).StateId, Slot(d, 5001).StatusId)));
            Assert.Equal("confirmation pending", Text("appointment_status"));

            // Makes 5001 an invitation again on the server, and the swipe refresh then brings the
            // Decline button back on the same screen.
            Set(5001, 3, 1);
            AndroidHost.Run(() => Screen.Get<SwipeRefreshLayout>("swipe_refresh").Pull());
            Tap("Decline");
            Confirm("Decline");
            PhoneApp.Until(() => AndroidHost.Current is InterpreterHomeScreen);
            // A decline sets the slot to 8, the same status used below for an invitation the
            // server no longer offers.
            Assert.Equal(8, Locked(d => Slot(d, 5001).StatusId));
        }

        [Fact]
        public void ParticipationIsCancelledTheScheduledOneWithAReasonAndAnAppointmentInProgressIsEnded()
        {
            // Sets up three cases: accepted (4, 4), confirmed (5, 5) and in progress (6, 5).
            Set(5002, 4, 4);
            Set(5003, 5, 5);
            Set(5004, 6, 5);
            Open(5002, "Calls", "Accepted");
            Tap("Cancel Participation");
            Confirm("Cancel Participation");
            PhoneApp.Until(() => Locked(d => Slot(d, 5002).StatusId) == 7 && Screen.Find("Cancel Participation") == null);
            AndroidHost.Back();

            Open(5003, "Calls", "Confirmed");
            Tap("Cancel");
            Confirm("Other");
            // A reason made only of spaces must leave Submit disabled, so blank input counts as no
            // reason.
            AndroidHost.Type(PhoneApp.Shown<EditText>("other_edit_text"), "  ");
            Assert.False(Screen.Get<Button>("Submit").Enabled);
            AndroidHost.Type(Screen.Get<EditText>("other_edit_text"), "Family emergency");
            Tap("Submit");
            PhoneApp.Until(() => AndroidHost.Current is InterpreterHomeScreen);
            // Cancelling a confirmed appointment with a reason moves it back to state 3, sets
            // Anna's slot to 7 and stores the typed text as the last history comment.
            Assert.Equal((3, 7, "Family emergency"), Locked(d => (d.AppointmentById(5003).StateId, Slot(d, 5003).StatusId, d.AppointmentById(5003).History.Last().Comment)));

            Open(5004, "Calls", "In progress");
            Tap("End");
            Confirm("End");
            PhoneApp.Until(() => Text("appointment_status") == "completed");
            Assert.Equal(7, Locked(d => d.AppointmentById(5004).StateId));
            AndroidHost.Back();
        }

        [Fact]
        public void TheActualTimesAreConfirmedAndAnEndBeforeTheStartIsRefused()
        {
            var (start, end) = Locked(d =>
            {
                var a = d.AppointmentById(5004);
                // State 7 with no confirmed end time is what puts 5004 under Action required;
                // times are converted to local because the picker works in local time.
                a.StateId = 7;
                return (a.StartTime.ToLocalTime(), a.EndTime.ToLocalTime());
            });
            Open(5004, "Pending", "Action required");

            // PickEnd sets only the hour and the minute, so 30 minutes before the start gives an
            // end earlier than the start on the same day.
            PickEnd(start.AddMinutes(-30));
            Tap("btnConfirm");
            PhoneApp.Until(() => Screen.Dialog is AlertDialog a && a.Message.Contains("end time must be after"));
            Tap("OK");
            Assert.Null(Locked(d => d.AppointmentById(5004).EndTimeConfirmedDate));

            PickEnd(end.AddMinutes(-30));
            Tap("btnConfirm");
            PhoneApp.Until(() => Screen.Find("btnConfirm") == null);
            // Only the reference is taken here; its fields are read again under the lock in the
            // next line, after the server has changed them.
            var a = Locked(d => d.AppointmentById(5004));
            // The times stored back are UTC: the unchanged start and the scheduled end minus 30
            // minutes.
            Assert.Equal((start.ToUniversalTime(), end.AddMinutes(-30).ToUniversalTime(), true), Locked(d => (a.StartTime, a.EndTime, a.EndTimeConfirmedDate != null)));
            AndroidHost.Back();
        }

        [Fact]
        public void EachRequiredSignatureIsDrawnAndUploadedInTurn()
        {
            Change(d =>
            {
                var a = d.AppointmentById(5005);
                (a.StartTimeConfirmedDate, a.EndTimeConfirmedDate, a.Signatures) = (DateTime.UtcNow, DateTime.UtcNow, new List<Signature>());
                // Keeps the first existing required signer and adds a second one with no user id,
                // so two pads are signed in turn.
                a.SignaturesRequired = new List<SignatureRequired> { a.SignaturesRequired[0], new SignatureRequired { FullName = "Maria Lopez", AccountType = 1 } };
            });
            Open(5005, "Pending", "Action required");

            foreach (var signer in new[] { "Carla Diaz", "Maria Lopez" })
            {
                PhoneApp.Until(() => Text("row_title") == signer + " (Client)");
                var pad = Screen.Get<View>("signature_pad");
                // Sends down, move and up at (0,0), (10,5) and (20,10), one short stroke, so that
                // the pad holds a drawing.
                AndroidHost.Run(() => new[] { MotionEventActions.Down, MotionEventActions.Move, MotionEventActions.Up }
                    .Select((m, i) => pad.DispatchTouchEvent(new MotionEvent(m, 10 * i, 5 * i))).ToList());
                Tap("btn_right");
            }
            PhoneApp.Until(() => Screen.Find("signature_pad") == null);

            var signed = Locked(d => d.AppointmentById(5005).Signatures.Select(s => (s.UserAccountId, s.Name, s.Data.Length > 0)).ToList());
            // The first signer's upload keeps user 3, while the added signer, who has no account,
            // is stored with a null id.
            Assert.Equal(new[] { ((int?)3, "Carla Diaz", true), (null, "Maria Lopez", true) }, signed);
            AndroidHost.Back();
        }

        [Fact]
        public void AnUploadedSignatureOpensWithItsImageFromTheServer()
        {
            Signed(5006);
            Open(5006, "Pending", "Completed");
            Tap("Uploads");
            TapRow("Carla Diaz", () => AndroidHost.Current is AppointmentSignatureUploadScreen);

            PhoneApp.Until(() => Screen.Get<ImageView>("iv_signature").Drawable != null);
            AndroidHost.Back();
            AndroidHost.Back();
        }

        [Fact]
        public void TodaysScheduledCallIsJoinedLeftAndEndedWithTheCountAndNextCallFromTheServer()
        {
            // Moves 5007 to have started a minute ago and to last an hour, so that it counts as
            // today's next scheduled call.
            Change(d => (d.AppointmentById(5007).StartTime, d.AppointmentById(5007).EndTime) = (DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(59)));
            _app.SignIn("anna@example.com");
            _app.Server.UpdateData(Anna, 3).Wait();
            // The counter should equal Anna's scheduled calls in state 5 or 6 that start today in
            // local time.
            var count = Locked(d => Mine(d, a => a.IsScheduledCall && a.StateId >= 5 && a.StateId < 7 && a.StartTime.ToLocalTime().Date == DateTime.Today).Length);
            Tap("Scheduled");
            PhoneApp.Until(() => Text("tv_next_scheduled_call_type") == "APPOINTMENT #5007" && Text("tv_counter") == count.ToString());

            Tap("Join");
            PhoneApp.Until(() => Text("btn_next_scheduled_call_right") == "Leave");
            // Joining moves the appointment to 6 and marks Anna's slot as joined.
            Assert.Equal((6, true), Locked(d => (d.AppointmentById(5007).StateId, Slot(d, 5007).IsJoined)));
            Tap("Leave");
            PhoneApp.Until(() => Text("btn_next_scheduled_call_right") == "Join");
            Assert.False(Locked(d => Slot(d, 5007).IsJoined));

            Tap("Join");
            PhoneApp.Until(() => Text("btn_next_scheduled_call_right") == "Leave");
            // With a connected call on record, Leave asks whether to end the appointment instead
            // of leaving it directly.
            Change(d => d.Calls.Add(_call = new Call { Id = d.NextId(), AppointmentId = 5007, ClientUserId = 3, InterpreterUserId = Anna, TimeConnected = DateTime.UtcNow }));
            Tap("Leave");
            Confirm("End");
            PhoneApp.Until(() => Text("tv_next_scheduled_call_type") != "APPOINTMENT #5007");
            Assert.Equal(7, Locked(d => d.AppointmentById(5007).StateId));
        }

        [Fact]
        public void AnActionTheServerNoLongerOffersIsRefusedWithItsMessage()
        {
            Set(5001, 3, 1);
            Open(5001, "Calls", "Invitations");
            // Declines the slot on the server after the screen has loaded, so the app still shows
            // Accept while the server now refuses it.
            Set(5001, 3, 8);
            Tap("Accept");
            PhoneApp.Until(() => Screen.Dialog is AlertDialog a && a.Message.Contains("not available"));
            Tap("OK");
            // The refusal changes nothing, and the slot keeps the server's status 8.
            Assert.Equal(8, Locked(d => Slot(d, 5001).StatusId));
            AndroidHost.Back();
        }

        // ---- helpers

        T Locked<T>(Func<Store, T> read)
        {
            lock (_app.Server.Data.Sync)
                return read(_app.Server.Data);
        }

        /// <summary>
        /// Wraps Locked and returns a dummy 0 only so that an Action can reuse the Func overload.
        /// </summary>
        void Change(Action<Store> change) => Locked(d => { change(d); return 0; });

        static AppointmentInterpreter Slot(Store d, int id) => d.Slot(d.AppointmentById(id), Anna);

        /// <summary>
        /// Returns the ids in ascending order, so they compare directly with Ids() sorted the same
        /// way.
        /// </summary>
        static int[] Mine(Store d, Func<Appointment, bool> which) =>
            d.Appointments.Where(a => d.IsAssigned(a, d.UserById(Anna)) && which(a)).Select(a => a.Id).OrderBy(x => x).ToArray();

        void Set(int id, int state, int status) => Change(d => (d.AppointmentById(id).StateId, Slot(d, id).StatusId) = (state, status));

        /// <summary>Gives the appointment an uploaded signature of Carla's, as if she had signed.</summary>
        void Signed(int id) => Change(d => d.AppointmentById(id).Signatures.Add(new Signature
            { Id = d.NextId(), UserAccountId = 3, Name = "Carla Diaz", DateCreated = DateTime.UtcNow, Data = Store.PlaceholderPng }));

        void Home(string tab)
        {
            _app.SignIn("anna@example.com");
            // Waits until the tab exists and is enabled, since the home screen may still be
            // loading after sign-in.
            PhoneApp.Until(() => Screen.Find(tab) is TextView t && t.Enabled);
            Tap(tab);
        }

        /// <summary>Opens the appointment from the home tab's list of this filter, loaded afresh.</summary>
        void Open(int id, string tab, string filter)
        {
            Home(tab);
            // The Calls lists are reloaded with the menu's refresh; the Pending lists are reloaded
            // by switching to the other filter and back, for example Action required first when
            // Completed is wanted.
            if (tab == "Calls")
                Refresh();
            else
                Tap(filter == "Completed" ? "Action required" : "Completed");
            Tap(filter);
            // The row text contains "APPOINTMENT# 5001" for 5001, which "# 5001" matches.
            TapRow("# " + id, () => AndroidHost.Current is AppointmentInfoScreen);
            PhoneApp.Until(() => Text("appointment_id") == "APPOINTMENT #" + id);
        }

        static void PickEnd(DateTime time)
        {
            // PickEnd taps the last btn_change view on screen and then sets the time in the dialog
            // that opens.
            AndroidHost.Tap(AndroidHost.Run(() => Screen.Views.Last(v => v.Id == Mobile.Android.Resource.Id.btn_change)));
            AndroidHost.Run(() => ((TimePickerDialog)Screen.Dialog).UpdateTime(time.Hour, time.Minute));
            Tap("OK");
        }

        static void Refresh()
        {
            // The item is looked up again on each poll, because the options menu may be rebuilt
            // while the screen loads.
            IMenuItem Item() => AndroidHost.OptionsMenu().FindItem(Mobile.Android.Resource.Id.menu_button_refresh);
            PhoneApp.Until(() => Item()?.IsVisible == true);
            AndroidHost.SelectMenuItem(Item());
        }

        static void ShowsOnly(params int[] ids) => PhoneApp.Until(() => Ids().SequenceEqual(ids));

        /// <summary>The appointment ids of the list rows on screen, in their order.</summary>
        static int[] Ids() => AndroidHost.Run(() => Screen.Rows.Select(r => Regex.Match(RowText(r), @"APPOINTMENT# (\d+)")).Where(m => m.Success)
            .Select(m => int.Parse(m.Groups[1].Value)).ToArray());

        /// <summary>
        /// Joins every TextView under the row with " | ", depth-first, giving for example "Carla
        /// Diaz | ..." for a signature row.
        /// </summary>
        static string RowText(View row) => AndroidHost.Run(() => string.Join(" | ", Walk(row).OfType<TextView>().Select(t => t.Text)));

        static IEnumerable<View> Walk(View v) => new[] { v }.Concat(v is ViewGroup g ? Enumerable.Range(0, g.ChildCount).SelectMany(i => Walk(g.GetChildAt(i))) : new View[0]);

        /// <summary>
        /// Gives null when nothing has this key or when the view found is not a TextView.
        /// </summary>
        static string Text(string key) => AndroidHost.Run(() => (Screen.Find(key) as TextView)?.Text);

        static void Tap(string key)
        {
            PhoneApp.Until(() => Screen.Find(key) is View v && v.Enabled);
            // The view is fetched again after the wait rather than reused from the condition.
            AndroidHost.Tap(Screen.Get<View>(key));
        }

        /// <summary>Taps the list row with this text until the screen it opens is in front (a row rebound meanwhile takes no tap).</summary>
        static void TapRow(string text, Func<bool> opened) => PhoneApp.Until(() =>
        {
            // Taps only while the target screen is not yet in front and a matching row exists, and
            // retries on the next poll if the tap was lost.
            if (!opened() && Screen.Rows.FirstOrDefault(r => RowText(r).Contains(text)) is View row)
                AndroidHost.Tap(row);
            return opened();
        });

        /// <summary>Taps this in the dialog, once it shows.</summary>
        static void Confirm(string key)
        {
            // Waits for a dialog first, so that the key is not matched on the screen behind it.
            PhoneApp.Until(() => Screen.Dialog != null);
            Tap(key);
        }
    }
}
