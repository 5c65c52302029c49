/*
 * Immutable record of one tracked operation: its id, the owner id it belongs to, whether it blocks
 * the UI, and its UTC creation time. ProcessStorage compares that time against its timeout to drop
 * overdue entries.
 */
using System;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;

namespace TORRINOR.Mobile.Infrastructure.Common.ProcessManager
{
	public class Process : IProcess
	{
		public string Id { get; }
		public string OwnerId { get; }
		public bool BlockUI { get; }
		public DateTime Created { get; }
        public Process(string id, string ownerId, bool blockUI)
        {
            Id = id ?? throw new ArgumentNullException(nameof(id));
            OwnerId = ownerId ?? throw new ArgumentNullException(nameof(ownerId));
            BlockUI = blockUI;
            Created = DateTime.UtcNow;
        }
    }
}
