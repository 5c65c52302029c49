/*
 * Generic base activity that binds a view model to the Android lifecycle and adds helpers for
 * fragments, a loading overlay and closing screens. The model is fetched in OnCreate and again in
 * OnRestart, then dropped from the model manager and destroyed in OnDestroy. Every assignment goes
 * through the ViewModel setter, which moves the PropertyChanged subscription from the old model to
 * the new one. Dialog and loading views are attached to their shared managers in OnStart and
 * OnResume and detached in OnStop, so they follow the activity only while it is visible.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using TORRINOR.Mobile.Android.Dialogs;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.ProcessManager;
using TORRINOR.Mobile.Android.Screens.Fragments;
using TORRINOR.Mobile.Android.Screens.Fragments.Base;
using TORRINOR.Mobile.Infrastructure.Common.Helpers;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Base;
using Android.Support.V4.App;
using System.Linq;

namespace TORRINOR.Mobile.Android.Screens.Base
{
    /// <summary>
    /// Subclasses can override GetViewModel to supply a model by some means other than the model
    /// manager.
    /// </summary>
    public abstract class BaseActivity<TViewModel> : BaseActivity where TViewModel : ViewModelBase
    {
        #region Private

        private TViewModel _viewModel;
        /// <summary>
        /// Stays null unless AddLoader or AddOverlayLoader is called, and each lifecycle hook
        /// checks it before attaching or detaching.
        /// </summary>
        private Loading _loading;

        #endregion

        #region Properties

        public TViewModel ViewModel
        {
            get { return _viewModel; }
            set
            {
                // Assigning the same instance does nothing, so re-fetching an unchanged model in
                // OnRestart does not subscribe the handler twice.
                if (_viewModel == value) return;

                // OnModelChanging and OnModelChanged read ViewModel instead of taking parameters,
                // so unsubscribing must run while the old model is stored and subscribing after
                // the new one is stored.
                OnModelChanging();
                _viewModel = value;
                OnModelChanged();
            }
        }

        /// <summary>
        /// True once OnDestroy has cleared the model, or while the activity is finishing or
        /// destroyed, so subclasses can skip UI work in late callbacks.
        /// </summary>
        protected bool IsDeactivated => ViewModel == null
                                        || IsFinishing
                                        || IsDestroyed;
        #endregion

        /// <summary>
        /// These services are resolved from the container on every access, not cached.
        /// </summary>
        protected IProcessService ProcessService => IoCHelper.Resolve<IProcessService>();
        
        protected DialogViewManager DialogViewManager => IoCHelper.Resolve<DialogViewManager>();

        protected ProcessViewManager LoadingIndicatorManager => IoCHelper.Resolve<ProcessViewManager>();

        #region Children
        
        [Obsolete]
        protected IModelManager Models => IoCHelper.Resolve<IModelManager>();

        #endregion

        #region Activity Life Cycle Override Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            LogHelper.Call(Tag, "OnCreate");
            base.OnCreate(savedInstanceState);
            
            
            // Assigning through the property subscribes OnModelPropertyChanged to the fetched
            // model.
            ViewModel = GetViewModel();
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            // Re-fetches after a stop; if a different instance comes back, the setter moves the
            // subscription to it.
            ViewModel = GetViewModel();
        }

        protected virtual TViewModel GetViewModel()
        {
            return Models.GetOrCreate<TViewModel>();
        }
        
        protected override void OnStart()
        {
            LogHelper.Call(Tag, "OnStart");
            base.OnStart();

            DialogViewManager.Attach(this);
            ProcessService.UpdateProcessVisibleState();

            // The loader is attached only when it was set up earlier with AddLoader or
            // AddOverlayLoader.
            if (_loading != null)
                LoadingIndicatorManager.Attach(_loading);
        }

        protected override void OnResume()
        {
            // Setup runs before base.OnResume, and then the dialog manager and loader are attached
            // again, as in OnStart.
            Initialization.InitialSetup(this);
            DialogViewManager.Attach(this);

            if (_loading != null)
                LoadingIndicatorManager.Attach(_loading);

            base.OnResume();
        }
        
        protected override void OnStop()
        {
            LogHelper.Call(Tag, "OnStop");
            base.OnStop();
            // Detaching here mirrors the attaches in OnStart and OnResume, so dialogs and the
            // loader are not routed to a stopped activity.
            DialogViewManager.Detach(this);

            if (_loading != null)
                LoadingIndicatorManager.Detach(_loading);
        }

        public override void OnLowMemory()
        {
            LogHelper.Call(Tag, "OnLowMemory");
            base.OnLowMemory();
            // GC.Collect(0) collects only generation 0, the youngest objects.
            System.GC.Collect( 0 );
        }

        protected override void OnDestroy()
        {
            LogHelper.Call(Tag, "OnDestroy");

            Models.Drop<TViewModel>();
            base.OnDestroy();
            
            if (ViewModel != null)
            {
                ViewModel.Destroy();
                // Going through the setter unsubscribes OnModelPropertyChanged, and OnModelChanged
                // then does nothing because the value is null.
                ViewModel = null;
            }
            
            System.GC.Collect( 0 );
        }

        #endregion

        #region Protected

        protected T GetChildOrCreateFragment<T>(Func<T, bool> predicate = null) where T : Fragment, new()
        {
            // When no added fragment matches, this returns a new instance of T that is not yet in
            // the manager, so the caller still has to show it.
            var fragment = GetChildFragment(predicate);
            return fragment ?? new T();
        }

        protected T GetChildFragment<T>(Func<T, bool> predicate = null) where T : Fragment, new()
        {
            // A null fragment list is treated like no match, and null is returned.
            var childFragments = SupportFragmentManager.Fragments;
            if (childFragments == null)
                return null;

            // Keeps fragments of type T that pass the optional predicate and returns the first one
            // or null; for example, with two matching fragments and no predicate, the one listed
            // first by the manager wins.
            return childFragments
                .Where(f => f is T && f != null)
                .Select(f => f as T)
                .Where(f => predicate == null || predicate(f))
                .FirstOrDefault();
        }

        protected void RefreshChildrenFragments()
        {
            var childFragments = SupportFragmentManager.Fragments;
            // Only fragments that implement IRefreshable are refreshed; the as-cast skips all
            // others.
            childFragments?.ForEach(f =>
            {
                (f as IRefreshable)?.Refresh();
            });
        }

        /// <summary>
        /// Same as AddOverlayLoader.
        /// </summary>
        protected void AddLoader(int placeholder)
        {
            AddOverlayLoader(placeholder);
        }

        protected void AddOverlayLoader(int placeholder)
        {
            // Call this before OnStart, because the loader is attached only in OnStart and
            // OnResume; the factory lets Loading build its own LoadingFragment.
            _loading = new Loading(SupportFragmentManager, placeholder, () => new LoadingFragment());
        }

        protected void ShowFragment(int placeholderId, Fragment fragment)
        {
            if (fragment == null) return;
            // Skips the replace when the manager already holds a fragment under this fragment's
            // Id, so repeated calls do not replace it again.
            if (SupportFragmentManager.FindFragmentById(fragment.Id) != null) return;

            // CommitAllowingStateLoss lets this run after the activity state has been saved, at
            // the cost that the change can be lost if the activity is restored.
            SupportFragmentManager
                .BeginTransaction()
                .Replace(placeholderId, fragment)
                .CommitAllowingStateLoss();
        }

        protected void ShowFragment(int placeholderId, Fragment fragment, string tag)
        {
            if (fragment == null) return;
            if (SupportFragmentManager.FindFragmentById(fragment.Id) != null) return;

            SupportFragmentManager
                .BeginTransaction()
                .Replace(placeholderId, fragment, tag)
                .CommitAllowingStateLoss();
        }

        protected void HideFragment(Fragment fragment)
        {
            if (fragment == null) return;
            if (SupportFragmentManager.FindFragmentById(fragment.Id) == null) return;

            SupportFragmentManager
                .BeginTransaction()
                .Remove(fragment)
                .CommitAllowingStateLoss();
        }

        protected void ShowFragment(int placeholderId, Fragment fragment, string tag, int animEnter, int animExit, int animPopEnter, int animPopExit)
        {
            // Unlike the other overloads, this one has no already-shown check; the transaction
            // goes on the back stack named by fragment.ToString(), so Back reverses it using the
            // pop animations.
            if (fragment == null) return;

            SupportFragmentManager
                .BeginTransaction()
                .SetCustomAnimations(animEnter, animExit, animPopEnter, animPopExit)
                .AddToBackStack(fragment.ToString())
                .Replace(placeholderId, fragment, tag)
                .CommitAllowingStateLoss();
        }

        protected void HideFragment(Fragment fragment, int animEnter, int animExit)
        {
            if (fragment == null) return;
            if (SupportFragmentManager.FindFragmentById(fragment.Id) == null) return;

            SupportFragmentManager
                .BeginTransaction()
                .SetCustomAnimations(animEnter, animExit)
                .Remove(fragment)
                .CommitAllowingStateLoss();
        }

        protected void OpenMainScreen(int resAnimIn, int resAnimOut)
        {
            ScreenManager.OpenMainScreen(this);
            OverrideTransition(resAnimIn, resAnimOut);
        }

        protected void CloseAnimated()
        {
            CloseScreen(2130771968, 2130771989);
        }

        protected void CloseScreen(int resAnimIn, int resAnimOut)
        {
            // A non-main screen finishes itself, and if it was the task root, the main screen is
            // opened and the method returns, keeping the transition set by OpenMainScreen. The
            // main screen is never finished here; only its transition is overridden.
            if (!ScreenManager.IsMainScreen(this))
            {
                Finish();
                if (IsTaskRoot)
                {
                    OpenMainScreen(resAnimIn, resAnimIn);
                    return;
                }
            }

            OverrideTransition(resAnimIn, resAnimOut);
        }

        #endregion

        #region Virtual

        protected virtual void OnModelChanging()
        {
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= OnModelPropertyChanged;
            }
        }

        /// <summary>
        /// Empty hook, called for each PropertyChanged of the current model; override it to update
        /// the UI.
        /// </summary>
        protected virtual void OnModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
        }

        protected virtual void OnModelChanged()
        {
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged += OnModelPropertyChanged;
            }
        }

        #endregion
    }
}
