/*
 * Kinds of mobile app, including a branded client variant.
 */
namespace TORRINOR.Mobile.Domain.Models
{
    public enum MobileAppTypeEnum
    {
        Interpreter = 1,
        Client = 2,
        BrandedClient = 3
    }
}
