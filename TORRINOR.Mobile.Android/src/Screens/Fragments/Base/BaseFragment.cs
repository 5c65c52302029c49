using System;
using System.ComponentModel;
using System.Linq;
using Android.Support.V4.App;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Base;

namespace TORRINOR.Mobile.Android.Screens.Fragments.Base
{
    public class BaseFragment<T> : Fragment
        where T : ViewModelBase
    {    
        #region Fields

        protected T ViewModel { get; private set; }

        #endregion

        #region Properties

        protected bool IsDeactivated => ViewModel == null;

        protected IModelManager Models => IoCHelper.Resolve<IModelManager>();

        #endregion

        #region Overriden members

        public override void OnStart()
        {
            base.OnStart();

            // Fetched on every start, so a restarted screen picks up whatever model the manager
            // holds then. GetViewModel must not return null, or the next line throws.
            ViewModel = GetViewModel();
            ViewModel.PropertyChanged += OnModelPropertyChanged;
        }

        public override void OnStop()
        {
            base.OnStop();
            // Detaches the handler taken in OnStart so a stopped screen stops hearing about model
            // changes. ViewModel stays set after this, so IsDeactivated is true only before the
            // first OnStart.
            ViewModel.PropertyChanged -= OnModelPropertyChanged;
        }

        #endregion
        
        #region Methods

        protected virtual T GetViewModel()
        {
            return Models.GetOrCreate<T>();
        }

        protected T1 GetChildFragment<T1>(Func<T1, bool> predicate = null)
            where T1 : Fragment, new()
        {
            var fragments = FragmentManager.Fragments;
            if (fragments == null)
            {
                return default(T1);
            }

            return fragments
                .Where(f => f is T1)
                .Select(f => (T1)f)
                .FirstOrDefault(f => predicate == null || predicate(f));
        }

        protected F GetChildFragment<F>(FragmentManager fragmentManager = null, Func<F, bool> predicate = null)
            where F : Fragment, new()
        {
            // Order of lookup: the given manager, then the activity's support manager, then this
            // fragment's own manager. Without an attached activity it falls back to
            // FragmentManager.
            fragmentManager = fragmentManager ?? Activity?.SupportFragmentManager ?? FragmentManager;
            if (fragmentManager == null)
            {
                return default(F);
            }

            var fragments = fragmentManager.Fragments;
            if (fragments == null)
            {
                return default(F);
            }

            return fragments
                .Where(f => f is F && f != null)
                .Select(f => (F)f)
                .Where(f => predicate == null || predicate(f))
                .FirstOrDefault();
        }

        protected void ShowFragment(
            int placeholderId,
            Fragment fragment,
            string tag,
            int animEnter,
            int animExit,
            int animPopEnter,
            int animPopExit)
        {
            /*
             enterAnim – Resource ID of an animation resource to use for the incoming fragment.

exitAnim – Resource ID of an animation resource to use for the outgoing fragment.

popEnterAnim – Resource ID of an animation resource to use for the incoming fragment when restarting a previously removed fragment during a back stack pop operation.

popExitAnim – Resource ID of an animation resource to use for the outgoing fragment when removing it from the back stack during a back stack pop operation.
             */

            if (fragment == null)
            {
                throw new ArgumentNullException(nameof(fragment));
            }

            FragmentManager
                .BeginTransaction()
                .SetCustomAnimations(animEnter, animExit, animPopEnter, animPopExit)
                .AddToBackStack($"{fragment}")
                .Replace(placeholderId, fragment, tag)
                .CommitAllowingStateLoss();
        }

        /// <summary>
        /// Called for each model change while the screen is between OnStart and OnStop. Default
        /// does nothing.
        /// </summary>
        protected virtual void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        #endregion
    }
}
