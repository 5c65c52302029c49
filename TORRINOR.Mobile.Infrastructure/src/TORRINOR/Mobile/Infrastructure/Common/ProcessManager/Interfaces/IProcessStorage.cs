/*
 * Keeps processes keyed by id and tied to an owner, and raises ProcessAdded and ProcessRemoved as
 * entries change. Processes are added from an owner object or as a ready IProcess. They are
 * removed one at a time, per owner, all at once, or when overdue. GetBlockers lists the processes
 * that block the UI.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces
{
    public interface IProcessStorage
    {
        event Action<IProcess> ProcessAdded;

        event Action<IProcess> ProcessRemoved;

        /// <summary>
        /// Combines registering a process under the given id and owner with running the
        /// asynchronous work delegate.
        /// </summary>
        Task StartProcessIfNeeded(object owner, string id, bool blockUI, Func<Task> work);

        bool TryToAddProcess(object owner, string id, bool blockUI);

        bool TryToAddProcess(IProcess process);

        void Remove(string id);

        void Remove(IProcess process);

        IProcess Find(string id);

        void RemoveAll(string ownerId);

        void RemoveAll(object owner);

        void RemoveAll();

        void RemoveAllOverdue();

        IList<IProcess> GetBlockers();
    }
}
