/*
 * Top-level call states in three steps, from processing to completed.
 */
namespace TORRINOR.Mobile.Domain.Models
{
    public enum CallStatusEnum
    {
        Processing = 1,
        InProgress = 2,
        Completed = 3,
    }
}
