/*
 * Shows the other party of a call that is being connected: avatar, name, company, rating,
 * languages, service type and connection status, all read from a CallProcessViewModelBase.
 * UpdateUI is the only place that copies the view model into the views. The ViewModel setter and
 * several lifecycle callbacks call it, and its guard makes any call do nothing until a model is
 * set, the fragment is attached and staying, and the views have been found. The toolbar and root
 * background colours also depend on the view model.
 */
using TORRINOR.Mobile.UIController.Models;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Graphics.Drawables;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Widgets;
using TORRINOR.Mobile.Android.Screens.Base;
using Android.Content;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace TORRINOR.Mobile.Android.Screens.Fragments
{
	public class CallConnectingFragment : global::Android.Support.V4.App.Fragment
	{
		ProgressBar _pbProgress;
		ImageView _ivInterlocutor;
		TextView _lblConnectionStatus;
		TextView _lblLanguages;
		TextView _lblServiceType;
		ImageView _ivInterlocutorCompany;
		TextView _lblInterlocutorName;
		TextView _lblInterlocutorCompanyName;
		RatingView _vRating;

		View _lytRoot;
		/// <summary>
		/// Set only after every view reference has been found, so UpdateUI does not touch the
		/// fields before the first inflation.
		/// </summary>
		bool _isViewLoaded;

		CallProcessViewModelBase _viewModel;
		public CallProcessViewModelBase ViewModel
		{
			get { return _viewModel; }
			set
			{
				_viewModel = value;
				// When the fragment is not resumed, the new model is shown later by OnResume.
				if (IsResumed)
				{
					UpdateUI();
				}
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Remove call avatar
			if (_ivInterlocutor != null)
			{
				// If an earlier view left a BitmapDrawable as the avatar background, its bitmap is
				// recycled before the layout is inflated again.
				var drawable = _ivInterlocutor.Background as BitmapDrawable;
				if (drawable != null && !drawable.Bitmap.IsRecycled)
				{
					drawable.Bitmap.Recycle();
				}
			}

			var v = inflater.Inflate(Resource.Layout.FragmentConnectingCall, container, false);
			_lytRoot = v.FindViewById(Resource.Id.lytRoot);
			_lblLanguages = v.FindViewById<TextView>(Resource.Id.lblLanguages);
			_lblServiceType = v.FindViewById<TextView>(Resource.Id.lblServiceType);
			_ivInterlocutor = v.FindViewById<AppCompatImageView>(Resource.Id.ivInterlocutor);
			_pbProgress = v.FindViewById<ProgressBar>(Resource.Id.pbProgress);
			_lblConnectionStatus = v.FindViewById<TextView>(Resource.Id.lblConnectionStatus);
			_lblInterlocutorCompanyName = v.FindViewById<TextView>(Resource.Id.lblInterlocutorCompanyName);
			_ivInterlocutorCompany = v.FindViewById<ImageView>(Resource.Id.ivInterlocutorCompany);
			_lblInterlocutorName = v.FindViewById<TextView>(Resource.Id.lblInterlocutorName);
			_vRating = v.FindViewById<RatingView>(Resource.Id.vRating);

			_isViewLoaded = true;

			Branding.TintProgressBar(_pbProgress);
			// The round background is set before UpdateUI loads the avatar image into the view.
			_ivInterlocutor.SetBackgroundResource(Resource.Drawable.round_avatar);

			UpdateUI();

			return v;
		}

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);

			var activity = Activity as BaseActivity;
			if (activity != null)
			{
				activity.AddToolbar(Resource.Id.toolbar, 0, 0);
			}

			// Runs again after the toolbar has been added, so the toolbar gets its background
			// colour.
			UpdateUI();
		}

		public override void OnAttach(Context context)
		{
			base.OnAttach(context);
			UpdateUI();
		}

		public override void OnResume()
		{
			base.OnResume();
			UpdateUI();
		}

		public override void OnPause()
		{
			base.OnPause();
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();

			_ivInterlocutor.Background = null;
		}

		public void UpdateUI()
		{
			if (ViewModel == null || !IsAdded || IsRemoving || IsDetached || !_isViewLoaded)
			{
				return;
			}

			var activity = Activity as BaseActivity;
			if (activity != null)
			{
				var toolbar = View?.FindViewById<Toolbar>(Resource.Id.toolbar);
				if (toolbar != null)
				{
					int backgroundColor;
					// When CurrentDeviceCall is true, the colour is the branded primary colour if
					// branding is enabled and red otherwise; any other call gets dark gray. The
					// same resource colours both the root layout and the toolbar.
					if (ViewModel.CurrentDeviceCall)
					{
						backgroundColor = Branding.Enabled ? activity.GetAttributeRef(Resource.Attribute.colorPrimary) : Resource.Color.red;
					}
					else
					{
						backgroundColor = Resource.Color.gray_dark;
					}
					_lytRoot.SetBackgroundResource(backgroundColor);
					toolbar.SetBackgroundResource(backgroundColor);
				}
			}

			_lblLanguages.Text = ViewModel.LanguagesFormated;
			_lblServiceType.Text = ViewModel.ServiceTypeFormated;

			// The avatar is requested at 256 pixels. Without a URL the image is cleared, so an
			// earlier avatar does not stay visible.
			var imageUri = ViewModel.InterlocutorImageUrl(256)?.ToString();
			if (!string.IsNullOrEmpty(imageUri))
			{
				ImageHelper.ApplyCircularBitmap(_ivInterlocutor, imageUri);
			}
			else
			{
				_ivInterlocutor.SetImageDrawable(null);
			}

			// A rating of zero or below hides the view as Invisible, so it keeps its space in the
			// layout.
			if (ViewModel.InterlocutorRating > 0)
			{
				_vRating.Visibility = ViewStates.Visible;
				_vRating.Rating = ViewModel.InterlocutorRating;
			}
			else
			{
				_vRating.Visibility = ViewStates.Invisible;
			}

			_lblInterlocutorName.Text = ViewModel.InterlocutorFullName;

			if (!string.IsNullOrEmpty(ViewModel.InterlocutorCompany))
			{
				_lblInterlocutorCompanyName.Text = ViewModel.InterlocutorCompany;
				// The company name and its icon are shown or hidden together.
				_lblInterlocutorCompanyName.Visibility = _ivInterlocutorCompany.Visibility = ViewStates.Visible;
			}
			else
			{
				_lblInterlocutorCompanyName.Visibility = _ivInterlocutorCompany.Visibility = ViewStates.Invisible;
			}

			_lblConnectionStatus.Text = ViewModel.ConnectionStatus;
		}
	}
}
