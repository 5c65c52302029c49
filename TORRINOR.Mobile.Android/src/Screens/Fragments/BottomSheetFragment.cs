/*
 * Shows another fragment inside a bottom-sheet dialog that opens at 90 percent of the screen
 * height. The hosted fragment is passed to the constructor and added as a child fragment into the
 * layout's fragmentContainer when the view is created. OnCreateDialog attaches a DialogPeekHeight
 * listener, which sets the sheet's peek height once the dialog is shown.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;

using Java.Lang;
using Android.Support.V7.App;
using Android.Support.V7.View;
using Fragment = Android.Support.V4.App.Fragment;

namespace TORRINOR.Mobile.Android.Screens.Fragments
{
	public class BottomSheetFragment : global::Android.Support.Design.Widget.BottomSheetDialogFragment 
	{
		readonly Fragment _fragment;

		public override int Theme => Resource.Style.BottomSheetDialogStyleBlurMask;

		/// <summary>
		/// The hosted fragment is lost if the system recreates this dialog through the
		/// parameterless constructor. OnCreateView then skips adding it.
		/// </summary>
		public BottomSheetFragment (Fragment fragment)
		{
			_fragment = fragment;
		} 

		/// <summary>
		/// Used by the Xamarin runtime to wrap an existing Java instance.
		/// </summary>
		protected BottomSheetFragment(System.IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public BottomSheetFragment()
		{
		}

		public override Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			var dialog = (BottomSheetDialog)base.OnCreateDialog(savedInstanceState);

			// The sheet view is looked up in OnShow, after the dialog is displayed, not here.
			dialog.SetOnShowListener (new DialogPeekHeight(factor: 0.9, activity: Activity));

			return dialog;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.BottomSheetDialogFragment, container, false);

			if (_fragment != null)
			{
				var childFragmentManager = ChildFragmentManager;
				var trans = childFragmentManager.BeginTransaction ();
				trans.Add (Resource.Id.fragmentContainer, _fragment);
				trans.AddToBackStack("B");
				trans.Commit ();
			}
			return view;
		}
	}

	/// <summary>
	/// Show listener that sets a bottom sheet's peek height to a fraction of the activity's display
	/// height.
	/// </summary>
	class DialogPeekHeight : Object, global::Android.Content.IDialogInterfaceOnShowListener
	{
		readonly double _factor;
		readonly Activity _activity;

		public DialogPeekHeight (double factor, Activity activity)
		{
			_factor = factor;
			_activity = activity;
		}

		public void OnShow (global::Android.Content.IDialogInterface dialog)
		{
			var d           = (BottomSheetDialog)dialog;
			var sheet       = (FrameLayout)d.FindViewById (Resource.Id.design_bottom_sheet);
			var behavior    = BottomSheetBehavior.From (sheet);
			var displayMetr = _activity.Resources.DisplayMetrics;
			var height      = displayMetr.HeightPixels;
			// The cast truncates toward zero: with factor 0.9 and a 1281-pixel display height,
			// 1152.9 becomes a peek height of 1152 pixels.
			var peekHeight  = (int)(height * _factor);

			behavior.PeekHeight = peekHeight;
		}
	}
}
