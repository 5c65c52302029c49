/*
 * Finishes all processes and refreshes how running processes are shown.
 */
namespace TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces
{
    public interface IProcessService
    {
        void FinishAll();

        void UpdateProcessVisibleState();
    }
}
