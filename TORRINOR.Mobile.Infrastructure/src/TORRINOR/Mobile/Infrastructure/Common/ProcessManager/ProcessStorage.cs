/*
 * Registry of running processes keyed by id. A process whose id is already present is refused, and
 * StartProcessIfNeeded relies on that to run a piece of work only when no process with the same id
 * exists. Owner objects become string ids through a static ObjectIDGenerator, so one instance gets
 * the same owner id in every storage. The list is guarded by locking on itself, and ProcessAdded
 * and ProcessRemoved are raised after that lock is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.Infrastructure.Common.ProcessManager
{
	public class ProcessStorage : IProcessStorage
	{
		public event Action<IProcess> ProcessAdded;
		public event Action<IProcess> ProcessRemoved;
		/// <summary>
		/// Timeout in milliseconds, subtracted from the current UTC time in RemoveAllOverdue.
		/// </summary>
		private readonly int _timeout;
		private readonly List<IProcess> _processes = new List<IProcess>();
		/// <summary>
		/// Static, so owner numbering is shared by all ProcessStorage instances. The generator
		/// keeps a reference to each object it numbers.
		/// </summary>
		private static readonly ObjectIDGenerator _objectIDGenerator = new ObjectIDGenerator();

		public ProcessStorage(int timeout)
		{
			_timeout = timeout;
		}

		public async Task StartProcessIfNeeded(object owner, string id, bool blockUI, Func<Task> work)
		{
			// If a process with this id is already stored, the work is not run, so concurrent
			// callers with the same id run it once.
			if (!TryToAddProcess(owner, id, blockUI))
			{
				return;
			}

			try
			{
				await work();
			}
			finally
			{
				// Removal sits in finally, so the id is freed and ProcessRemoved is raised even
				// when the work throws.
				Remove(id);
			}
		}

		public bool TryToAddProcess(object owner, string id, bool blockUI)
		{
			return TryToAddProcess(new Process(id, GetUniqueId(owner), blockUI));
		}

		public bool TryToAddProcess(IProcess process)
		{
			if (process == null)
			{
				throw new ArgumentNullException(nameof(process));
			}

			lock (_processes)
			{
				// Uniqueness is by id only, and the owner is ignored, so two owners cannot hold
				// the same id at the same time.
				if (_processes.Any(x => x.Id == process.Id))
				{
					return false;
				}

				_processes.Add(process);
			}

			// Raised after the lock is released, so handlers such as ProcessService's run without
			// holding it.
			ProcessAdded?.Invoke(process);
			return true;
		}

		public void Remove(string id)
		{
			// An unknown id is ignored, and a null id makes Find throw ArgumentNullException.
			IProcess process = Find(id);
			if (process != null)
			{
				Remove(process);
			}
		}

		public void Remove(IProcess process)
		{
			if (process == null)
			{
				throw new ArgumentNullException(nameof(process));
			}

			lock (_processes)
			{
				_processes.Remove(process);
			}

			// ProcessRemoved is raised whether or not the process was still in the list.
			ProcessRemoved?.Invoke(process);
		}

		public IProcess Find(string id)
		{
			if (id == null)
			{
				throw new ArgumentNullException(nameof(id));
			}

			lock (_processes)
			{
				return _processes.FirstOrDefault(x => x.Id == id);
			}
		}

		public void RemoveAll(string ownerId)
		{
			if (ownerId == null)
			{
				throw new ArgumentNullException(nameof(ownerId));
			}

			List<IProcess> processes;
			lock (_processes)
			{
				// Matches are copied under the lock, then removed one by one through
				// Remove(IProcess), so each one raises its own ProcessRemoved event.
				processes = _processes.Where(x => x.OwnerId == ownerId).ToList();
			}

			processes.ForEach(Remove);
		}

		public void RemoveAll(object owner)
		{
			if (owner == null)
			{
				throw new ArgumentNullException(nameof(owner));
			}

			RemoveAll(GetUniqueId(owner));
		}

		public void RemoveAll()
		{
			List<IProcess> processes;
			lock (_processes)
			{
				processes = _processes.ToList();
			}

			processes.ForEach(Remove);
		}

		public void RemoveAllOverdue()
		{
			// Example: with a 30000 ms timeout, any process created more than 30 seconds before
			// the call is dropped, silently and without events.
			DateTime overdue = DateTime.UtcNow.AddMilliseconds(-_timeout);
			lock (_processes)
			{
				_processes.RemoveAll(x => x.Created < overdue);
			}
		}

		public IList<IProcess> GetBlockers()
		{
			lock (_processes)
			{
				// Returns a new list, so callers can enumerate it while the storage keeps
				// changing.
				return _processes.Where(x => x.BlockUI).ToList();
			}
		}

		private string GetUniqueId(object obj)
		{
			// The firstTime flag is discarded, and the numeric id is returned as its decimal
			// string.
			return _objectIDGenerator.GetId(obj, out bool firstTime).ToString();
		}
	}
}
