/*
 * Call media kinds: audio is 1 and video is 2.
 */
namespace TORRINOR.Mobile.Domain.Models
{
    public enum CallTypeEnum
    {
        Audio = 1,
        Video = 2,
    }
}
