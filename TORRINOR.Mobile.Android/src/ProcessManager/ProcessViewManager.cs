/*
 * Tracks which named processes are running and shows or hides every attached loading indicator to
 * match, sending those calls to the main thread. A lock guards the indicator list and the process
 * list, which Attach, Detach and Update all touch. Update replaces the whole process list and is
 * ignored while IsActive is false.
 */
using System.Collections.Generic;
using System.Linq;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.Infrastructure.UIController.LoadingIndicator;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.Android.ProcessManager
{
    public class ProcessViewManager : IProcessViewManager
    {
        private readonly object _lock = new object();
        private readonly List<ILoadingIndicator> _indicators = new List<ILoadingIndicator>();
        private List<string> _processes = new List<string>();
        private bool _isActive;
        public bool IsActive
        {
            get => _isActive;
            // Raises Activated only when the value changes; the constructor sets true before any
            // handler can subscribe.
            set
            {
                if (_isActive == value) return;

                _isActive = value;
                Activated?.Invoke(_isActive);
            }
        }

        public event System.Action<bool> Activated;

        public ProcessViewManager()
        {
            IsActive = true;
        }

        /// <summary>
        /// A newly attached indicator is at once shown or hidden to match the current process list.
        /// </summary>
        public void Attach(ILoadingIndicator loadingIndicator)
        {
            lock (_lock)
            {
                _indicators.Add(loadingIndicator);

                if (_processes.Count != 0)
                    MainThread.BeginInvokeOnMainThread(loadingIndicator.Show);
                else
                    MainThread.BeginInvokeOnMainThread(loadingIndicator.Hide);
            }
        }

        public void Detach(ILoadingIndicator loadingIndicator)
        {
            lock (_lock)
            {
                _indicators.Remove(loadingIndicator);
                // Hide is called directly on the caller's thread, not queued to the main thread as
                // in Attach and Update.
                loadingIndicator.Hide();
            }
        }

        /// <summary>
        /// While inactive, calls are dropped without touching the list, so indicators keep their
        /// last state. Names replace rather than merge: Update("a") then Update("b") leaves only
        /// "b"; null or no arguments clears the list and hides every indicator.
        /// </summary>
        public void Update(params string[] processesRunning)
        {
            if (!IsActive) return;

            lock (_lock)
            {
                if (processesRunning != null && processesRunning.Length != 0)
                {
                    _processes = processesRunning.ToList();

                    _indicators.ForEach(x => MainThread.BeginInvokeOnMainThread(x.Show));
                }
                else
                {
                    _processes.Clear();
                    _indicators.ForEach(x => MainThread.BeginInvokeOnMainThread(x.Hide));
                }
            }
        }
    }
}
