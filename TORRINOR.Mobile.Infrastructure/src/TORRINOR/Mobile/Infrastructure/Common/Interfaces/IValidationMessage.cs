/*
 * Describes one validation message by its category, its text and an emptiness flag.
 */
namespace TORRINOR.Mobile.Infrastructure.Common.Interfaces
{
    public interface IValidationMessage
    {
        string Category { get; }

        string Message { get; }

        bool IsEmpty { get; }
    }
}
