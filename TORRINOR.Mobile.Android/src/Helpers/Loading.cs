/*
 * Shows a loading indicator by putting a fragment made by a factory into a container view, and
 * removes it on Hide. A non-null _fragment means the indicator is shown, so repeated Show or Hide
 * calls do nothing.
 */
using System;
using Android.Support.V4.App;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.Infrastructure.UIController.LoadingIndicator;

namespace TORRINOR.Mobile.Android.Helpers
{
    public class Loading : ILoadingIndicator
    {
        private int _placeholder;
        private FragmentManager _manager;
        private Fragment _fragment;
        private Func<Fragment> _createFragment;

        public Loading(FragmentManager manager, int placeholder, Func<Fragment> createFragment)
        {
            _placeholder = placeholder;
            _manager = manager;
            _createFragment = createFragment;

            // Any fragment already in the container is removed at construction, so Show starts
            // from an empty placeholder.
            var activeFragment = _manager.FindFragmentById(placeholder);
            if (activeFragment != null)
            {
                _manager.BeginTransaction().Remove(activeFragment).Commit();
            }
        }

        public void Show()
        {
            if (_fragment != null)
            {
                return;
            }

            // A new fragment is created on each Show after a Hide, never reused.
            _fragment = _createFragment.Invoke();
            try
            {
                // CommitAllowingStateLoss lets this run even after the activity's state was saved,
                // where Commit would throw.
                _manager.BeginTransaction().Replace(_placeholder, _fragment).CommitAllowingStateLoss();
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
        }

        public void Hide()
        {
            if (_fragment == null)
            {
                return;
            }

            try
            {
                _manager.BeginTransaction().Remove(_fragment).CommitAllowingStateLoss();
                // Cleared only after the commit call returns, so if it throws the indicator still
                // counts as shown and Hide can be tried again.
                _fragment = null;
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
        }

        /// <summary>
        /// Hides first, then drops the manager; Show or Hide after Dispose would fail on the null
        /// manager.
        /// </summary>
        public void Dispose()
        {
            Hide();
            _manager = null;
            _fragment = null;
        }
    }
}
