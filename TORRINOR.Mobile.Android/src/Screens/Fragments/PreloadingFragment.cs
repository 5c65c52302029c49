/*
 * Preloading screen that shows the branding logo and, when branding is enabled, paints the root
 * layout with the branding secondary colour. Views are looked up in OnViewCreated and styled in
 * OnStart, so the styling is applied again each time the fragment starts.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Android.Helpers;

namespace TORRINOR.Mobile.Android.Screens.Fragments
{
	public class PreloadingFragment : global::Android.Support.V4.App.Fragment
	{
	    ImageView _ivLogo;
	    ViewGroup _lytRoot;

		public override View OnCreateView(
			LayoutInflater inflater,
			ViewGroup container, 
			Bundle savedInstanceState)
		{
		    return inflater.Inflate(
		        Resource.Layout.FragmentPreLoading,
		        container,
		        false);
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			_lytRoot = view.FindViewById<ViewGroup>(Resource.Id.lytRoot);
			_ivLogo = view.FindViewById<ImageView>(Resource.Id.ivLogoImage);
		}

		public override void OnStart()
		{
			base.OnStart();

			_ivLogo.SetImageDrawable(Branding.GetLogoIcon(Context));
			if (Branding.Enabled)
			{
				_lytRoot.SetBackgroundColor(Branding.SecondaryColor);
			}
		}
	}
}
