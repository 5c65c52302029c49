/*
 * Kinds of client data numbered 1 to 6, from permissions to feature access settings.
 */
namespace TORRINOR.Mobile.Domain.Models
{
    public enum ClientDataTypeEnum
    {
        Permissions = 1,

        CallCenterNumbers = 2,

        ScheduledCallQuantity = 3,
        ScheduledCallParticipation = 4,

        CanJoinToScheduledCall = 5,

        FeatureAccessSettings = 6
    }
}
