/*
 * Device platforms; values start at 1, leaving 0 unnamed.
 */
namespace TORRINOR.Mobile.Common.Enums
{
    public enum DeviceType
    {
        IOS = 1,
        Android = 2
    }
}
