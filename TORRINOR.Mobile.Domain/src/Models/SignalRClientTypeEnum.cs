/*
 * SignalR client kinds, with SDK variants for iOS and Android numbered after Web.
 */
namespace TORRINOR.Mobile.Domain.Models
{
    public enum SignalRClientTypeEnum
    {
        IOS = 1,
        Web = 2,
        Android = 3,
        IOSSdk = 4,
        AndroidSdk = 5
    }
}
