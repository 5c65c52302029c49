/*
 * Shows one appointment time, either the start or the end as chosen by the Mode given to Create,
 * and lets the user change it in a TimePickerDialog unless that time is already confirmed. The
 * host activity must be an AppointmentInfoScreen: the view model is read from it, and the picker's
 * result goes to its OnStartTimeConfirmed or OnEndTimeConfirmed handler. A pending time is kept in
 * _newConfirmationTime, written into the confirm-time view model when set and on each Refresh, and
 * saved across recreation as an "O" string. The picker's state is saved too, and after recreation
 * Refresh reopens the picker and the TimeChangeDialog setter restores that state.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Android.Screens.Appointment;
using TORRINOR.Mobile.Android.Screens.Fragments.Base;
using TORRINOR.Mobile.UIController.Models.Appointment;

namespace TORRINOR.Mobile.Android.Screens.Interpreter.Fragments
{
    public class ConfirmAppointmentTimeFragment : BaseFragment<ConfirmAppointmentViewModel>, IRefreshable
    {
        #region Types
        /// <summary>
        /// Selects which of the view model's two times is shown and edited. Undefined is the
        /// fallback when no mode was stored, and Refresh and UpdateTime then behave as for EndTime.
        /// </summary>
        public enum Mode
        {
            Undefined,
            StartTime,
            EndTime
        }

        #endregion // Types

        #region Constants

        /// <summary>
        /// Bundle key for the pending time, stored as a round-trip "O" string.
        /// </summary>
        private const string TimeKey = "Time";

        #endregion // Constants

        #region Fields

        private TextView _tvTitle;
        private TextView _tvTimeTitle;
        private TextView _tvTime;
        private TextView _btnUpdateTime;

        /// <summary>
        /// Static, so all instances share them; OnCreate reloads both from resources each time, and
        /// Refresh reads them for the title.
        /// </summary>
        private static string StartTitle;
        private static string EndTitle;

        /// <summary>
        /// Non-null while a picker is open, which is how UpdateTime avoids opening a second one; it
        /// is cleared on dismiss and in OnDestroy.
        /// </summary>
        [System.Weak]
        private TimePickerDialog _timeChangeDialog;

        /// <summary>
        /// Picker state read from the saved bundle in OnCreate. It is held until a dialog is
        /// assigned, then applied once by the setter and cleared; while it is non-null, Refresh
        /// reopens the picker.
        /// </summary>
        private Bundle _timeChangeDialogSavedState;

        /// <summary>
        /// Null means there is no override, so the getter falls back to the view model's time.
        /// </summary>
        private DateTime? _newConfirmationTime = null;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// Null when the fragment is detached or hosted by any other activity type, which makes
        /// ViewModel null as well.
        /// </summary>
        private AppointmentInfoScreen Parent => Activity as AppointmentInfoScreen;

        private ConfirmAppointmentViewModel ViewModel => Parent?.ViewModel?.ConfirmAppointmentViewModel;

        public Mode TimeMode { get; private set; } = Mode.Undefined;

        public DateTime? NewConfirmationTime
        {
            // Gives the override first, else the view model's time for the current mode, else
            // null. Example: with no override and EndTime mode it returns
            // ConfirmTimeViewModel.EndTime.
            get => _newConfirmationTime ?? (ViewModel?.ConfirmTimeViewModel != null && TimeMode != Mode.Undefined
                ? TimeMode == Mode.StartTime
                    ? ViewModel.ConfirmTimeViewModel.StartTime
                    : ViewModel.ConfirmTimeViewModel.EndTime
                : (DateTime?)null);

            // Setting a value also pushes it into the view model at once; setting null only clears
            // the override and leaves the view model unchanged.
            set
            {
                _newConfirmationTime = value;
                UpdateViewModelConfirmationTime(value);
            }
        }

        public TimePickerDialog TimeChangeDialog
        {
            get => _timeChangeDialog;
            set
            {
                _timeChangeDialog = value;
                // Applies the saved state only to the first dialog assigned after recreation, then
                // drops it.
                if (_timeChangeDialogSavedState != null)
                {
                    _timeChangeDialog?.OnRestoreInstanceState(_timeChangeDialogSavedState);
                    _timeChangeDialogSavedState = null;
                }
            }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// The mode is stored in Arguments under "TimeMode", so it is kept when the framework
        /// recreates the fragment.
        /// </summary>
        public static ConfirmAppointmentTimeFragment Create(Mode mode)
        {
            var args = new Bundle();

            var fragment = new ConfirmAppointmentTimeFragment()
            {
                Arguments = args
            };

            args.PutInt("TimeMode", (int)mode);

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            StartTitle = GetString(Resource.String.Start);
            EndTitle = GetString(Resource.String.End);

            // Arguments normally holds the mode; the saved bundle, which OnSaveInstanceState also
            // writes it to, is the fallback, and Undefined is used when neither has it.
            var args = Arguments ?? savedInstanceState;
            TimeMode = (Mode)(args?.GetInt("TimeMode", (int)Mode.Undefined) ?? (int)Mode.Undefined);

            if (savedInstanceState != null)
            {
                // A missing or empty string gives null. Assigning through the property also writes
                // the time into the view model if it can already be reached.
                NewConfirmationTime = ParseDateTime(savedInstanceState.GetString(TimeKey, string.Empty));
                _timeChangeDialogSavedState = savedInstanceState.GetBundle("TimeChangeDialog");
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.view_confirm_appointmen_time, container, false);

            // Returns null when inflation gives no view; otherwise the button is underlined and
            // wired to open the picker.
            if (view == null)
            {
                return null;
            }

            _tvTitle = view.FindViewById<TextView>(Resource.Id.tv_title);
            _tvTimeTitle = view.FindViewById<TextView>(Resource.Id.tv_time_title);
            _tvTime = view.FindViewById<TextView>(Resource.Id.tv_time);
            _btnUpdateTime = view.FindViewById<TextView>(Resource.Id.btn_change);
            _btnUpdateTime.PaintFlags |= global::Android.Graphics.PaintFlags.UnderlineText;
            _btnUpdateTime.Click += OnUpdateTimeButtonClick;

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Refresh runs here, on start and on resume. A restored picker reopens only once,
            // because the setter clears the saved state.
            Refresh();
        }

        public override void OnStart()
        {
            base.OnStart();

            Refresh();
        }

        public override void OnResume()
        {
            base.OnResume();

            Refresh();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            // Closes an open picker so it does not outlive the fragment.
            TimeChangeDialog?.Dismiss();
            TimeChangeDialog = null;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            var isStartTime = TimeMode == Mode.StartTime;

            outState?.PutInt("TimeMode", (int)TimeMode);
            // ParseDateTime reads this back with RoundtripKind, so the DateTimeKind is kept.
            outState?.PutString(TimeKey, NewConfirmationTime?.ToString("O"));
            // Null when no picker is open, so nothing is reopened after recreation.
            outState?.PutBundle("TimeChangeDialog",  TimeChangeDialog?.OnSaveInstanceState());
        }

        public void Refresh()
        {
            // Views are left untouched until the view model can be reached.
            if (ViewModel?.ConfirmTimeViewModel == null)
            {
                return;
            }
            
            // Writes the pending time back before the formatted text is read below, so it still
            // reaches the view model if it could not be written when it was set in OnCreate.
            UpdateViewModelConfirmationTime(NewConfirmationTime);

            var isStartTime = TimeMode == Mode.StartTime;

            var timeFormated = GetString(isStartTime
                ? Resource.String.Start
                : Resource.String.End);

            _tvTitle.Text = string.Format(GetString(Resource.String.appointment_at), isStartTime
                ? StartTitle
                : EndTitle);

            _tvTimeTitle.Text = string.Format(GetString(Resource.String.update_time_placeholder), timeFormated);

            _tvTime.Text = isStartTime
                ? ViewModel.ConfirmTimeViewModel.StartTimeFormated
                : ViewModel.ConfirmTimeViewModel.EndTimeFormated;

            var isConfirmed = isStartTime
                ? ViewModel.ConfirmTimeViewModel.StartTimeConfirmedDate != null
                : ViewModel.ConfirmTimeViewModel.EndTimeConfirmedDate != null;

            // A confirmed time gets a dimmed button (alpha 0.5) with no underline and the
            // "confirmed" text; otherwise the button is underlined, fully opaque and offers an
            // update.
            if (isConfirmed)
            {
                _btnUpdateTime.PaintFlags &= ~global::Android.Graphics.PaintFlags.UnderlineText;
                _btnUpdateTime.Text = GetString(Resource.String.confirmed);
                _btnUpdateTime.Alpha = 0.5f;
            }
            else
            {
                _btnUpdateTime.PaintFlags |= global::Android.Graphics.PaintFlags.UnderlineText;
                _btnUpdateTime.Text = string.Format(GetString(Resource.String.update_time_pattern), timeFormated);
                _btnUpdateTime.Alpha = 1f;
            }

            if(_timeChangeDialogSavedState != null)
            {
                UpdateTime();
            }
        }

        /// <summary>
        /// Requires Parent and ViewModel.ConfirmTimeViewModel to be non-null, since both are used
        /// without checks. The picked time goes to the parent activity, not to this fragment.
        /// </summary>
        public void UpdateTime()
        {
            if (TimeChangeDialog != null)
            {
                return;
            }

            // A confirmed time cannot be changed: the user gets a toast and no picker opens.
            if((TimeMode == Mode.EndTime && ViewModel.ConfirmTimeViewModel.EndTimeConfirmedDate != null) || 
                (TimeMode == Mode.StartTime && ViewModel.ConfirmTimeViewModel.StartTimeConfirmedDate != null))
            {
                var dateName = GetString(TimeMode == Mode.StartTime
                                   ? Resource.String.Start
                                   : Resource.String.End
                               )
                               ?? string.Empty;

                global::Android.Widget.Toast.MakeText(
                        Context,
                        string.Format(GetString(Resource.String.date_is_already_confirmed_pattern), dateName),
                        ToastLength.Long)
                    .Show();

                return;
            }

            var isStartTime = TimeMode == Mode.StartTime;

            // Only the time of day seeds the picker: 14:45 gives hour 14 and minute 45, and
            // because of the false argument the picker shows a 12-hour clock.
            var dialogTime = (isStartTime
                            ? ViewModel.ConfirmTimeViewModel.StartTime
                            : ViewModel.ConfirmTimeViewModel.EndTime)
                                .TimeOfDay;

            TimePickerDialog dialog;

            if (isStartTime)
            {
                dialog = new TimePickerDialog(Parent, Parent.OnStartTimeConfirmed, dialogTime.Hours, dialogTime.Minutes, false);
            }
            else
            {
                dialog = new TimePickerDialog(Parent, Parent.OnEndTimeConfirmed, dialogTime.Hours, dialogTime.Minutes, false);
            }

            
            dialog.SetCancelable(true);
            // Keeps the field in step with whether the dialog is on screen, including when it is
            // cancelled.
            dialog.ShowEvent += (_, __) => TimeChangeDialog = dialog;
            dialog.DismissEvent += (_, __) => TimeChangeDialog = null;
            dialog.SetTitle(Resource.String.select_time);
            // Assigned before Show, so restored state is applied before the dialog appears and a
            // second call returns early.
            TimeChangeDialog = dialog;
            dialog.Show();
        }
        #endregion // Methods

        #region Handlers

        private void OnUpdateTimeButtonClick(object sender, EventArgs e)
        {
            UpdateTime();
        }

        #endregion // Handlers

        #region Helpers

        private void UpdateViewModelConfirmationTime(DateTime? newValue)
        {
            // Writes only when there is a value, a reachable view model and a defined mode; any
            // mode other than StartTime writes EndTime.
            if (newValue != null && ViewModel?.ConfirmTimeViewModel != null && TimeMode != Mode.Undefined)
            {
                var dateTime = newValue.Value;

                if (TimeMode == Mode.StartTime)
                {
                    ViewModel.ConfirmTimeViewModel.StartTime = dateTime;
                }
                else
                {
                    ViewModel.ConfirmTimeViewModel.EndTime = dateTime;
                }
            }
        }

        private static DateTime? ParseDateTime(string text)
        {
            // Null or empty gives null; any other text must match the "O" format, or ParseExact
            // throws.
            return !string.IsNullOrEmpty(text)
                ? (DateTime?)DateTime.ParseExact(text, "O", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                : (DateTime?)null;
        }

        #endregion //Helpers
    }
}
