/*
 * Walks the user through the people whose digital signature an appointment needs, one at a time,
 * and uploads each signature image. Load builds the item list and selects its first entry. Next
 * and Prev move the current item by its position in the list, and the Has flags and button
 * captions follow that position. SendSignature uploads a stream for whichever item is current.
 */
namespace TORRINOR.Mobile.UIController.Models.Appointment
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;

    using TORRINOR.Mobile.Domain.Api.Models.Appointment;
    using TORRINOR.Mobile.Domain.Services.Interfaces;
    using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
    using TORRINOR.Mobile.Infrastructure.Common.Other;
    using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
    using TORRINOR.Mobile.UIController.Models.Base;

    public class DigitalSignaturesViewModel : NorlaroViewModelBase
    {
        private readonly IAppointmentService _appointmentService;
        private readonly IDateTimeProvider _dateTimeProvider;
        private readonly ICultureInfoProvider _cultureInfoProvider;

        /// <summary>
        /// Backing field for the item whose signature pad is showing; it is null when the list is
        /// null or empty.
        /// </summary>
        private AppointmentSignatureRequiredItemModel _currentSignatureRequiredItem;

        public int AppointmentId { get; set; }
        public string AccountUniqueId { get; set; }

        public string AppointmentIdFormated => "APPOINTMENT #" + this.AccountUniqueId;

        public string TodayDateFormated => this._dateTimeProvider.LocalNow()
            .ToString(this._cultureInfoProvider.GetDateTimeFormatInfo().LongDatePattern);

        /// <summary>
        /// False both when Load found no list and when the list was empty.
        /// </summary>
        public bool ShouldSign => this.SignaturesRequired != null && this.SignaturesRequired.Count != 0;

        public IList<AppointmentSignatureRequiredItemModel> SignaturesRequired { get; private set; }

        public AppointmentSignatureRequiredItemModel CurrentSignatureRequiredItem
        {
            get => this._currentSignatureRequiredItem;
            set
            {
                // Skips the change notification when the same item is assigned again.
                if (this._currentSignatureRequiredItem == value)
                {
                    return;
                }

                this._currentSignatureRequiredItem = value;

                this.OnPropertyChanged(nameof(this.CurrentSignatureRequiredItem));
            }
        }

        /// <summary>
        /// Compares the current position with the last index: with three items, indexes 0 and 1
        /// have a next item and index 2 does not. False whenever there is no current item or no
        /// list.
        /// </summary>
        public bool HasNextSignatureRequired =>
            this.CurrentSignatureRequiredItem != null &&
            this.SignaturesRequired != null &&
            this.SignaturesRequired.IndexOf(this.CurrentSignatureRequiredItem) < this.SignaturesRequired.Count - 1;

        /// <summary>
        /// True for any position after the first; with three items, indexes 1 and 2 have a previous
        /// item.
        /// </summary>
        public bool HasPrevSignatureRequired =>
            this.CurrentSignatureRequiredItem != null &&
            this.SignaturesRequired != null &&
            this.SignaturesRequired.IndexOf(this.CurrentSignatureRequiredItem) > 0;

        public string SignaturePadRightButtonTextIfEmpty => this.HasNextSignatureRequired ? "Skip" : "Skip";

        /// <summary>
        /// With a next item the filled pad offers "Upload/Next"; on the last item it offers only
        /// "Upload".
        /// </summary>
        public string SignaturePadRightButtonTextIfFilled => this.HasNextSignatureRequired ? "Upload/Next" : "Upload";

        /// <summary>
        /// On the first item the empty pad's left button closes the pad instead of going back.
        /// </summary>
        public string SignaturePadLeftButtonTextIfEmpty => this.HasPrevSignatureRequired ? "Prev" : "Close";

        public string SignaturePadLeftButtonTextIfFilled => this.HasPrevSignatureRequired ? "Clear" : "Clear";

        public DigitalSignaturesViewModel(
            IValidationContainer validationContainer,
            IDialogStorage dialogs,
            IDateTimeProvider dateTimeProvider,
            IUserService userService,
            IAppointmentService appointmentService,
            IProcessStorage processStorage,
            IUserServiceAuthController userServiceAuthController,
            ICultureInfoProvider cultureInfoProvider)
            : base(validationContainer, dialogs, userService, processStorage, userServiceAuthController)
        {
            this._appointmentService = appointmentService;
            this._dateTimeProvider = dateTimeProvider;
            this._cultureInfoProvider = cultureInfoProvider;
        }

        public void Load(AppointmentInfoModel appointment)
        {
            this.AppointmentId = appointment.Id;
            this.AccountUniqueId = appointment.AccountUniqueIdString;
            // A null list on the appointment stays null rather than becoming empty, and each item
            // is wrapped in a fresh model.
            this.SignaturesRequired = appointment.SignaturesRequired?.Select(x => new AppointmentSignatureRequiredItemModel(x)).ToList();
            // Starts at the first item, or null when the list is null or empty.
            this.CurrentSignatureRequiredItem = this.SignaturesRequired?.FirstOrDefault();
        }

        public async Task SendSignature(Stream file)
        {
            if (!this.UserService.IsAuthenticated || !this.IsNetworkConnected)
            {
                return;
            }

            await this.StartUIBlockingProcessIfNeeded(
                nameof(ConfirmAppointmentViewModel) + "." + nameof(this.SendSignature),
                async () =>
                {
                    // Checked inside the blocking process, so no upload happens without a current
                    // signer.
                    if (this.CurrentSignatureRequiredItem == null)
                    {
                        return;
                    }

                    this.ValidationContainer.Clear();

                    // The upload is tied to the current signer's user account id, and each upload
                    // gets a new GUID-based .png file name.
                    await this._appointmentService.SendDigitalSignature(
                        this.AppointmentId,
                        this.CurrentSignatureRequiredItem.UserAccountId,
                        $"{Guid.NewGuid().ToString()}.png",
                        file);
                });
        }

        public void NextSignatureRequired()
        {
            if (!this.HasNextSignatureRequired)
            {
                return;
            }

            // IndexOf finds the first item equal to the current one, so this steps one place
            // forward; the guard above keeps the index within range.
            this.CurrentSignatureRequiredItem = this.SignaturesRequired[this.SignaturesRequired.IndexOf(this.CurrentSignatureRequiredItem) + 1];
        }

        public void PrevSignatureRequired()
        {
            if (!this.HasPrevSignatureRequired)
            {
                return;
            }

            // Mirror of NextSignatureRequired; the guard keeps the resulting index at zero or
            // above.
            this.CurrentSignatureRequiredItem = this.SignaturesRequired[this.SignaturesRequired.IndexOf(this.CurrentSignatureRequiredItem) - 1];
        }
    }
}
