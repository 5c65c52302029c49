/*
 * Fragment that only inflates the loading layout into its container.
 */
using Android.OS;
using Android.Views;

namespace TORRINOR.Mobile.Android.Screens.Fragments
{
	public class LoadingFragment : global::Android.Support.V4.App.Fragment
	{
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return inflater.Inflate(Resource.Layout.FragmentLoading, container, false);
		}
	}
}
