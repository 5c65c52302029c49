/*
 * Displays the running processes it is given as strings, with an active flag and an Activated
 * event.
 */
using System;

namespace TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces
{
    public interface IProcessViewManager
    {
        bool IsActive { get; }

        event Action<bool> Activated;

        void Update(params string[] processesRunning);
    }
}
