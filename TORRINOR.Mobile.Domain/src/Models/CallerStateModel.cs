/*
 * Pairs a caller module path with call info of any CallInfoModelBase subtype.
 */
namespace TORRINOR.Mobile.Domain.Models
{
    public class CallerStateModel<T>
        where T : CallInfoModelBase
    {
        public CallerModulePathEnum PathName { get; set; }

        public T CallInfo { get; set; }

        /// <summary>
        /// Null-safe summary for logs that shows only whether a Twilio token is present, never the
        /// token itself, and shows empty values when CallInfo is null.
        /// </summary>
        public override string ToString()
        {
            return $"PathName={PathName}, CallId={CallInfo?.CallId}, IsTwilioTokenPresented={!string.IsNullOrEmpty( CallInfo?.TwilioAccessToken )}, IsCurrentDeviceCall={CallInfo?.IsCurrentDeviceCall}, ThirdPartyDialingEnabled={CallInfo?.ThirdPartyDialingEnabled}]";
        }
    }
}
