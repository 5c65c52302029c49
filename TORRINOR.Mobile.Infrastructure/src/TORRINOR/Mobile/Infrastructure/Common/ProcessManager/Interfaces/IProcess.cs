/*
 * Describes a tracked process by its id, its owner id, its creation time and whether it blocks the
 * UI.
 */
using System;

namespace TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces
{
    public interface IProcess
    {
        string Id { get; }

        string OwnerId { get; }

        bool BlockUI { get; }

        DateTime Created { get; }
    }
}
