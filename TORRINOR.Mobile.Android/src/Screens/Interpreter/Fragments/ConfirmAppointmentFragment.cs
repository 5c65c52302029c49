/*
 * Confirms the start and end time of an appointment from inside AppointmentInfoScreen. Its
 * ConfirmAppointmentViewModel is read through the parent screen's view model on every access. Two
 * child ConfirmAppointmentTimeFragment instances show the start and end times. Time-picker
 * callbacks set a new time on one of those children, keeping the date of the current time. The
 * confirm button sends the confirmation, then either refreshes the parent for signing or collapses
 * its panel.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using TORRINOR.Mobile.Android.Screens.Appointment;
using TORRINOR.Mobile.Android.Screens.Fragments.Base;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models.Appointment;
using System;

namespace TORRINOR.Mobile.Android.Screens.Interpreter.Fragments
{
    public class ConfirmAppointmentFragment : BaseFragment<ConfirmAppointmentViewModel>, IRefreshable
    {
        #region Fields

        private AppCompatButton _btnConfirm;
        private ConfirmAppointmentTimeFragment _startTimeFragment;
        private ConfirmAppointmentTimeFragment _endTimeFragment;

        #endregion

        private AppointmentInfoScreen Parent => Activity as AppointmentInfoScreen;
        /// <summary>
        /// Read fresh on each access; it is null when the activity is not an AppointmentInfoScreen
        /// or has no view model yet.
        /// </summary>
        private ConfirmAppointmentViewModel ViewModel => Parent?.ViewModel?.ConfirmAppointmentViewModel;

        #region View

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.interpreter_appointment_details_confirm, container, false);
            Init(view);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            AddTimeFragments();
        }

        #endregion

        #region IBackPressedHandler

        public bool OnBackPressed()
        {
            // Returning false leaves the back press to be handled by others.
            return false;
        }

        #endregion

        #region IRefreshable

        public void Refresh()
        {
            if (ViewModel == null)
            {
                return;
            }

            // The button is enabled only while the view model says the time should be confirmed;
            // the child time views are refreshed too.
            _btnConfirm.Enabled = ViewModel.ShouldConfirmTime;
            _startTimeFragment?.Refresh();
            _endTimeFragment?.Refresh();
        }

        #endregion

        #region Private

        private void Init(View view)
        {
            if (view == null)
            {
                return;
            }

            _btnConfirm = view.FindViewById<AppCompatButton>(Resource.Id.btnConfirm);
            _btnConfirm.Click += OnConfirmButtonClick;
        }

        private void AddTimeFragments()
        {
            var transaction = ChildFragmentManager?.BeginTransaction();
            if (transaction == null)
            {
                return;
            }
            // Existing children are looked up by mode, so after recreation the restored fragments
            // are reused instead of duplicated. Both replacements go into one transaction.
            _startTimeFragment = this.GetChildFragment<ConfirmAppointmentTimeFragment>(ChildFragmentManager, f => f.TimeMode == ConfirmAppointmentTimeFragment.Mode.StartTime);
            if (_startTimeFragment == null)
            {
                _startTimeFragment = ConfirmAppointmentTimeFragment.Create(ConfirmAppointmentTimeFragment.Mode.StartTime);
            }
            transaction.Replace(Resource.Id.flStartTime, _startTimeFragment);

            _endTimeFragment = this.GetChildFragment<ConfirmAppointmentTimeFragment>(ChildFragmentManager, f => f.TimeMode == ConfirmAppointmentTimeFragment.Mode.EndTime);
            if (_endTimeFragment == null)
            {
                _endTimeFragment = ConfirmAppointmentTimeFragment.Create(ConfirmAppointmentTimeFragment.Mode.EndTime);
            }
            transaction.Replace(Resource.Id.flEndTime, _endTimeFragment);

            transaction.Commit();
        }

        /// <summary>
        /// Drops the child's time dialog, stores the picked time as the new confirmation time and
        /// redraws the child.
        /// </summary>
        private void SetTime(ConfirmAppointmentTimeFragment timeFragment, DateTime time)
        {
            if (timeFragment != null)
            {
                timeFragment.TimeChangeDialog = null;
            }
            timeFragment.NewConfirmationTime = time;
            timeFragment?.Refresh();
        }
        #endregion

        #region Events

        public void OnStartTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Only the date of the current start time is kept: a start at 09:30 with 10:15 picked
            // becomes 10:15 on the same day, with seconds set to zero.
            var time = new TimeSpan(e.HourOfDay, e.Minute, 0);
            var fakeDate = ViewModel.ConfirmTimeViewModel.StartTime;
            var dateTime = fakeDate.Subtract(fakeDate.TimeOfDay).Add(time);
            SetTime(_startTimeFragment, dateTime);
        }

        public void OnEndTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Same as for the start time, but the date comes from the current end time.
            var time = new TimeSpan(e.HourOfDay, e.Minute, 0);
            var fakeDate = ViewModel.ConfirmTimeViewModel.EndTime;
            var dateTime = fakeDate.Subtract(fakeDate.TimeOfDay).Add(time);
            SetTime(_endTimeFragment, dateTime);
        }

        private async void OnConfirmButtonClick(object sender, EventArgs e)
        {
            await ViewModel.ConfirmTimeViewModel.ConfirmTime();
            // Follow-up runs only when the confirmation has no errors. If signing is still needed,
            // the parent screen is refreshed; otherwise the panel is collapsed.
            if (ValidationHelper.CheckOrShowError())
            {
                if (ViewModel.ShouldSign)
                {
                    Parent?.Refresh();
                }
                else
                {
                    Parent?.CollapsePanel();
                }
            }
        }

        #endregion
    }
}
