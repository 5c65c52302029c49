/*
 * Drives sharing of an ongoing call: dialing a third party into call _callId, and producing a join
 * link or an invitation email. Share link data is fetched from the third-party calling service on
 * demand and cached once a fetch passes validation, so ShareLink and ShareEmail reuse it. Load
 * initialises the phone number service that the formatting and number-check helpers delegate to.
 */
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Models.Common;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Base;
using TORRINOR.Mobile.UIController.Models.CurrentCall.Interfaces;
using TORRINOR.Mobile.UIController.Helpers;
using System;
using TORRINOR.Mobile.Domain.Api.Models.Call;

namespace TORRINOR.Mobile.UIController.Models.CurrentCall
{
    public class ShareCallViewModel : ViewModelBase, IDialPadViewModel
    {
        private readonly int _callId;
        private readonly IPhoneNumberService _phoneNumberService;
        private readonly IThirdPartyCallingService _thirdPartyCallingService;

        private ThirdPartyCallDTO _shareLinkData;
        public ShareCallViewModel(int callId,
            IThirdPartyCallingService thirdPartyCallingService,
            IPhoneNumberService phoneNumberService,
            IValidationContainer validationContainer)
            : base(validationContainer)
        {
            _callId = callId;
            _phoneNumberService = phoneNumberService;
            _thirdPartyCallingService = thirdPartyCallingService;
        }

        public override async Task Load()
        {
            await base.Load();

            // Runs after base loading; FormattedPhoneNumber and IsPossibleNumber both delegate to
            // this service.
            _phoneNumberService.Init();
        }

        public string FormattedPhoneNumber(string phoneNumber)
        {
            return _phoneNumberService.FormattedPhoneNumber(phoneNumber);
        }

        public bool IsPossibleNumber(string phoneNumber)
        {
            return _phoneNumberService.IsPossibleNumber(phoneNumber);
        }

        public async Task<bool> Dial(string phoneNumber)
        {
            // A null or empty number returns false without contacting the service.
            if (!string.IsNullOrEmpty(phoneNumber))
            {
                return await _thirdPartyCallingService.Dial(_callId, phoneNumber);
            }

            return false;
        }

        public async Task<EmailModel> ShareEmail()
        {
            await UpdateSharedLinkData();

            if (_shareLinkData != null)
            {
                // Builds a possessive from the client's first name: "Chris" becomes "Chris'",
                // "Sam" becomes "Sam's", and a blank name gives "My".
                var owner = !string.IsNullOrWhiteSpace(_shareLinkData.ClientFirstName)
                    ? _shareLinkData.ClientFirstName.EndsWith("s")
                        ? _shareLinkData.ClientFirstName + "\'"
                        : _shareLinkData.ClientFirstName + "\'s"
                    : "My";
                var breakLine = Environment.NewLine;
                var doubleBreakLine = breakLine + breakLine;

                var subject = $"You're invited to meeting";
                var bodyText = $"This meeting is currently underway. You can join by Video or Audio by following the links below.";
                bodyText += doubleBreakLine;
                bodyText += $"Join {owner} Meeting";
                bodyText += doubleBreakLine;
                bodyText += $"\t{_shareLinkData.Link} ";
                bodyText += doubleBreakLine;

                bodyText += $"Dial by your location:";
                bodyText += breakLine;

                // Each number is listed, with " (Toll-Free)" appended when flagged; a null list
                // leaves the heading with no entries.
                if (_shareLinkData.PhoneNumbers != null)
                    foreach (var phoneNumber in _shareLinkData.PhoneNumbers)
                    {
                        bodyText += $"\t{phoneNumber.Number}";
                        if (phoneNumber.IsTollFree)
                            bodyText += " (Toll-Free)";
                        bodyText += breakLine;
                    }

                bodyText += breakLine;
                bodyText += $"\tMeeting ID: {_shareLinkData.MeetingId}";
                bodyText += doubleBreakLine;

                bodyText += $"One tap mobile:";
                bodyText += breakLine;

                if (_shareLinkData.PhoneNumbers != null)
                    foreach (var phoneNumber in _shareLinkData.PhoneNumbers)
                        bodyText += $"\t{phoneNumber.Number},,{_shareLinkData.MeetingId}# " + breakLine;

                bodyText += doubleBreakLine;

                return new EmailModel(subject, bodyText);
            }

            // Null when the link data could not be obtained.
            return null;
        }

        public async Task<string> ShareLink()
        {
            await UpdateSharedLinkData();

            // Null when the link data could not be obtained.
            return _shareLinkData?.Link;
        }

        private async Task UpdateSharedLinkData()
        {
            if (_shareLinkData == null)
            {
                var result = await _thirdPartyCallingService.CreateShareLinkData(_callId);

                // The result is kept only when the validation check passes; otherwise the cache
                // stays null and the next share request asks the service again.
                if (ValidationHelper.CheckOrShowError())
                    _shareLinkData = result;
                else
                    _shareLinkData = null;
            }
        }
    }
}
