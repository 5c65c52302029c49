/*
 * Recording modes with None at 0, so a field left at its default value reads as None.
 */
namespace TORRINOR.Mobile.Domain.Models.Membership
{
    public enum CallRecordingEnum
    {
        None = 0,
        AnnounceOnly = 1,
        AnnounceAndRecord = 2
    }
}
