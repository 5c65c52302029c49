namespace TORRINOR.Mobile.Infrastructure.Common.Interfaces
{
    /// <summary>
    /// Keeps the dialog view manager showing the dialog storage's Current; it works from its construction on.
    /// </summary>
    public interface IDialogService
    {
    }
}
