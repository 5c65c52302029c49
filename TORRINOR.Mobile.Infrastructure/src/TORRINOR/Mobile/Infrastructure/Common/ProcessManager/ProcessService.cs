/*
 * Keeps the process view in step with ProcessStorage. Each added or removed process, and each
 * activation of the view manager, queues a refresh on the main thread. A refresh drops processes
 * older than the storage timeout, then passes the ids of the UI-blocking processes to
 * IProcessViewManager.Update. Deactivation instead passes an empty array, which clears the view
 * even while processes are still stored.
 */
using System;
using System.Linq;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.Infrastructure.Common.ProcessManager
{
	public class ProcessService : IProcessService
	{
		private readonly IProcessStorage _processStorage;
		private readonly IProcessViewManager _processViewManager;

		public ProcessService(IProcessStorage processStorage, IProcessViewManager processViewManager)
		{
			_processStorage = processStorage;
			_processViewManager = processViewManager;
			_processStorage.ProcessAdded += ProcessStorageOnProcessAdded;
			_processStorage.ProcessRemoved += ProcessStorageOnProcessRemoved;
			_processViewManager.Activated += ProcessViewManagerOnActivated;
		}

		/// <summary>
		/// RemoveAll raises ProcessRemoved once per process, so clearing n processes queues n
		/// refreshes.
		/// </summary>
		public void FinishAll()
		{
			_processStorage.RemoveAll();
		}

		public void UpdateProcessVisibleState()
		{
			// Storage events arrive on whichever thread added or removed a process, so the storage
			// read and the view update are queued onto the main thread.
			MainThread.BeginInvokeOnMainThread(() =>
			{
				// RemoveAllOverdue raises no ProcessRemoved event, so timed-out processes leave
				// the view only when some refresh runs.
				_processStorage.RemoveAllOverdue();
				string[] processIds = _processStorage.GetBlockers().Select(x => x.Id).ToArray();
				_processViewManager.Update(processIds);
			});
		}

		private void Hide()
		{
			MainThread.BeginInvokeOnMainThread(() => { _processViewManager.Update(Array.Empty<string>()); });
		}

		private void ProcessViewManagerOnActivated(bool active)
		{
			if (active)
			{
				UpdateProcessVisibleState();
			}
			else
			{
				Hide();
			}
		}

		private void ProcessStorageOnProcessRemoved(IProcess process)
		{
			UpdateProcessVisibleState();
		}

		private void ProcessStorageOnProcessAdded(IProcess process)
		{
			UpdateProcessVisibleState();
		}
	}
}
