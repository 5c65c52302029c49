/*
 * Ties call-state screens to a shared call-state screen manager while they are in the foreground:
 * the manager is attached after each resume, detached before each pause and disposed when the
 * activity is destroyed.
 */
using Android.App;
using Android.Content;
using Android.OS;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models.Base;

namespace TORRINOR.Mobile.Android.Screens.Base
{
	public abstract class CallStateScreenBase<TViewModel> : BaseAppScreen<TViewModel> where TViewModel : CallStateViewModelBase
	{
	    #region Private

	    private IAppCallStateScreenManager _appCallStateScreenManager;

	    #endregion

	    #region Properties

	    /// <summary>
	    /// Resolved lazily and cached, and the null-conditional calls below tolerate a null result.
	    /// </summary>
	    protected IAppCallStateScreenManager AppCallStateScreenManager => _appCallStateScreenManager ??
	                                                                      (_appCallStateScreenManager = IoCHelper
		                                                                      .Resolve<IAppCallStateScreenManager>());
	    #endregion

        protected override void OnResume()
        {
            base.OnResume();

			AppCallStateScreenManager?.Attach( this );
			// Runs on every resume, after the screen has been attached.
			ValidationHelper.CheckOrShowError();
        }

        protected override void OnPause()
		{
			AppCallStateScreenManager?.Detach( this );
			base.OnPause();
		}

		protected override void OnDestroy()
		{
			// Uses the field rather than the property, so a manager that was never resolved is not
			// created just to be disposed.
			_appCallStateScreenManager?.Dispose();
			base.OnDestroy();
		}
    }
}
