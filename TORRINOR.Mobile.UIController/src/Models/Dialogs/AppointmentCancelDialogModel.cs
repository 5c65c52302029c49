/*
 * Collects a reason for cancelling an appointment and submits the cancellation through an
 * AppointmentCancelViewModel. Show attaches the view model, and SetReason and SetOtherReason write
 * the user's choices into it. Each of these calls Update, which works out whether the free-text
 * reason is enabled and whether Submit is enabled. Submit starts SubmitCancel, which awaits the
 * view model's Cancel, checks ValidationHelper, raises Confirmed and only then closes the dialog.
 * AppointmentId, AppointmentPhase and the setters read the view model without a null check, so
 * Show has to run before they are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORRINOR.Mobile.Domain.Models.Appointment;
using TORRINOR.Mobile.Domain.Services.Enums;
using TORRINOR.Mobile.Infrastructure.Common.Dialogs.Data;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models.Appointment;

namespace TORRINOR.Mobile.UIController.Models.Dialogs
{
    public class AppointmentCancelDialogModel : DialogModel
    {
        public const string ID = "AppointmentCancelDialogId";
        public const string SubmitButtonId = "cancel";
        public const string DismissButtonId = "dismiss";

        /// <summary>
        /// Built on the first Create and reused for every later call.
        /// </summary>
        private static DialogModelBuilder _builder;
        private AppointmentCancelViewModel _viewModel;
        private bool _otherReasonEnabled;

        public override string Tag => nameof(AppointmentCancelDialogModel);

        public int AppointmentId => _viewModel.AppointmentId;

        public AppointmentPhaseEnum AppointmentPhase => _viewModel.AppointmentPhase;

        public string Reason => _viewModel?.ReasonItemModel?.Text;

        /// <summary>
        /// The reason texts offered to the user; SetReason matches against these same texts.
        /// </summary>
        public IList<string> Reasons => _viewModel?.Reasons?.Select(r => r.Text).ToArray();

        public string OtherReason => _viewModel?.OtherReason;


        /// <summary>
        /// Raises a property change only when the value actually flips.
        /// </summary>
        public bool OtherReasonEnabled
        {
            get => _otherReasonEnabled;
            private set
            {
                if (_otherReasonEnabled == value) return;

                _otherReasonEnabled = value;
                OnPropertyChanged();
            }
        }

        public event Action<AppointmentCancelDialogModel> Confirmed;

        public static AppointmentCancelDialogModel Create()
        {
            if (_builder == null)
            {
                _builder = DialogModelBuilder.Create(id: ID)
                    .SetPriority(2)
                    .SetCancelable()
                    .SetTitle("Cancel Participation")
                    .SetMessage("Are you sure you would like to cancel your participation this appointment?")
                    .AddButton(new ButtonData { Id = DismissButtonId, Label = "Dismiss", Positivity = 0 })
                    .AddButton(new ButtonData { Id = SubmitButtonId, Label = "Submit", Positivity = -1 });
            }


            return DialogModelFactory.GetOrCreate<AppointmentCancelDialogModel>(_builder);
        }

        public void Show(AppointmentCancelViewModel viewModel)
        {
            _viewModel = viewModel;

            this.Update();

            this.Schedule();
        }

        public void SetReason(string reason)
        {
            // Looks up the reason by its text; an unknown text gives null, which leaves Submit
            // disabled in Update.
            _viewModel.ReasonItemModel =
                _viewModel.Reasons.FirstOrDefault(i => i.Text == reason);
            this.Update();
        }


        public void SetOtherReason(string otherReason)
        {
            _viewModel.OtherReason = otherReason;
            this.Update();
        }

        private void Update()
        {
            this.OtherReasonEnabled = _viewModel.ReasonItemModel?.AppointmentCancelReason == AppointmentCancelReasonEnum.Other;
            // Submit needs a chosen reason, and if that reason is Other it also needs non-blank
            // text: Other with "  " keeps Submit disabled, while Other with "Moved" enables it.
            this.GetButton(SubmitButtonId).Enabled = _viewModel.ReasonItemModel != null &&
                (!this.OtherReasonEnabled || !String.IsNullOrWhiteSpace(_viewModel.OtherReason));
        }


        private async void SubmitCancel()
        {
            await _viewModel.Cancel();

            // If the check fails, the method stops before raising Confirmed or calling Close.
            if (!ValidationHelper.CheckOrShowError()) return;

            this.Confirmed?.Invoke(this);

            this.Close();
        }

        public override void Dispose()
        {
            base.Dispose();
            _viewModel = null;
            this.Confirmed = null;
        }

        protected override bool OnButtonClick(IDialogButtonModel button)
        {
            // Unlike the other buttons, Submit returns false; SubmitCancel calls Close itself
            // after the awaited cancel passes validation.
            if (button.Id == SubmitButtonId)
            {
                this.SubmitCancel();
                return false;
            }

            return true;
        }
    }
}
