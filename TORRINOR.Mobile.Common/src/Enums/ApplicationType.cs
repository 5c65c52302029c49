/*
 * Application kinds passed to Init; values start at 1.
 */
namespace TORRINOR.Mobile.Common.Enums
{
    public enum ApplicationType
    {
        Client = 1,
        Interpreter = 2,
        BrandedClient = 3
    }
}
