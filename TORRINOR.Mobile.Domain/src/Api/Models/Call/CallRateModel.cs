namespace TORRINOR.Mobile.Domain.Api.Models.Call
{
    /// <summary>
    /// Sent by the updates hub once a call has been rated.
    /// </summary>
    public class CallRateModel
    {
    }
}
