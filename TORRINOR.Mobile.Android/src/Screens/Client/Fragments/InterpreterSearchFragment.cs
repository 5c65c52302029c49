/*
 * Shows the client's interpreter search or call: languages, service type, interlocutor name,
 * company, rating, photo, status text and a pulsing persistent-rollover button. UpdateUI is called
 * from the ViewModel setter and several lifecycle callbacks and returns early until a view model
 * is set and the view is inflated, so those calls can come in any order. The photo is loaded
 * asynchronously and kept as a bitmap with its URL; the fragment recycles that bitmap when it is
 * replaced or when the view is destroyed. Tapping the rollover button calls the view model's
 * RolloverVideoCall with the button disabled meanwhile.
 */
using System;
using System.Threading.Tasks;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Support.V4.App;
using Android.Support.Transitions;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Screens.Base;
using TORRINOR.Mobile.Android.Widgets;
using TORRINOR.Mobile.UIController.Models.ClientApp;
using TORRINOR.Mobile.UIController.Theming;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using Animator = Android.Animation.Animator;

namespace TORRINOR.Mobile.Android.Screens.Client.Fragments
{
    public class InterpreterSearchFragment : Fragment
    {
        private ProgressBar _pbProgress;
        private ImageView _ivInterlocutor;
        private TextView _lblConnectionStatus, _lblLanguages, _lblServiceType;
        private ImageView _ivInterlocutorCompany;
        private TextView _lblInterlocutorName, _lblInterlocutorCompanyName;
        private RatingView _vRating;
        private LinearLayoutCompat _lytRoot;

        /// <summary>
        /// Gates UpdateUI; set once OnCreateView has looked up every view.
        /// </summary>
        private bool _isViewLoaded = false;
        /// <summary>
        /// Bitmap this fragment owns and recycles; _cachedBitmapUrl is the URL it came from and
        /// lets a repeat URL skip the download.
        /// </summary>
        private Bitmap _cachedBitmap;
        private string _cachedBitmapUrl;

        private LinearLayoutCompat _lytPersistentRolloverRoot;
        private LinearLayoutCompat _lytPersistentRolloverHeader;
        private AppCompatTextView _tvPersistentRolloverHeader;
        private LinearLayoutCompat _lytPersistentRolloverBody;
        private AppCompatTextView _tvPersistentRolloverBody;
        private FloatingActionButton _btnPersistentRollover;

        private ClientCallProcessViewModel _viewModel;
        public ClientCallProcessViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                _viewModel = value;
                // Refreshes only while resumed; otherwise the UpdateUI in OnResume picks up the
                // new model.
                if (IsResumed)
                {
                    UpdateUI();
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Drops image state left from an earlier view of this fragment instance before a new
            // view is inflated; on first creation both calls find nothing.
            ClearInterlocutorBackgroundImage();
            ClearCachedImage();

            var view = inflater.Inflate(Resource.Layout.fragment_interpreter_search, container, false);

            _lytRoot = view.FindViewById<LinearLayoutCompat>(Resource.Id.rootLayout);
            _lblLanguages = view.FindViewById<TextView>(Resource.Id.lbl_languages);
            _lblServiceType = view.FindViewById<TextView>(Resource.Id.lbl_service_type);

            _ivInterlocutor = view.FindViewById<AppCompatImageView>(Resource.Id.iv_interlocutor);
            _pbProgress = view.FindViewById<ProgressBar>(Resource.Id.pb_progress);
            _lblConnectionStatus = view.FindViewById<TextView>(Resource.Id.lbl_connection_status);
            _lblInterlocutorCompanyName = view.FindViewById<TextView>(Resource.Id.lbl_interlocutor_company_name);
            _ivInterlocutorCompany = view.FindViewById<ImageView>(Resource.Id.iv_interlocutor_company);

            _lblInterlocutorName = view.FindViewById<TextView>(Resource.Id.lbl_interlocutor_name);

            _vRating = view.FindViewById<RatingView>(Resource.Id.v_interlocutor_rating);

            _lytPersistentRolloverRoot = view.FindViewById<LinearLayoutCompat>(Resource.Id.lyt_persistent_rollover);
            _lytPersistentRolloverHeader = view.FindViewById<LinearLayoutCompat>(Resource.Id.lyt_persistent_rollover_header);
            _tvPersistentRolloverHeader = view.FindViewById<AppCompatTextView>(Resource.Id.tv_persistent_rollover_header);
            // Both rollover texts take the theme's info box dark text color.
            _tvPersistentRolloverHeader.SetTextColor(ThemeHelper.Theme.GetInfoBoxDarkTextColor().ToAndroidColor());
            _lytPersistentRolloverBody = view.FindViewById<LinearLayoutCompat>(Resource.Id.lyt_persistent_rollover_body);
            _tvPersistentRolloverBody = view.FindViewById<AppCompatTextView>(Resource.Id.tv_persistent_rollover_body);
            _tvPersistentRolloverBody.SetTextColor(ThemeHelper.Theme.GetInfoBoxDarkTextColor().ToAndroidColor());
            _btnPersistentRollover = view.FindViewById<FloatingActionButton>(Resource.Id.btn_persistent_rollover);
            _btnPersistentRollover.BackgroundTintList = StyleHelper.CreateColorStateList(
                ThemeHelper.Theme.Tertiary.ToAndroidColor(),
                ThemeHelper.Theme.TertiaryDark.ToAndroidColor(),
                ThemeHelper.Theme.TertiaryDark.ToAndroidColor(),
                ThemeHelper.Theme.TertiaryDark.ToAndroidColor());
            _btnPersistentRollover.ImageTintList = StyleHelper.CreateColorStateList(
                ThemeHelper.Theme.Primary.ToAndroidColor(),
                ThemeHelper.Theme.TertiaryDark.ToAndroidColor(),
                ThemeHelper.Theme.TertiaryDark.ToAndroidColor(),
                ThemeHelper.Theme.TertiaryDark.ToAndroidColor());
            _btnPersistentRollover.Click += BtnPersistentRolloverOnClick;

            // With one target value the animator starts from the current scale, 1.0, so the button
            // grows to 1.1 over 800 ms and shrinks back over 800 ms, forever.
            var scaleXSet = PropertyValuesHolder.OfFloat("scaleX", 1.1f);
            var scaleYSet = PropertyValuesHolder.OfFloat("scaleY", 1.1f);
            var animator = ObjectAnimator.OfPropertyValuesHolder(_btnPersistentRollover, scaleXSet, scaleYSet).SetDuration(800);
            animator.RepeatCount = ValueAnimator.Infinite;
            animator.RepeatMode = ValueAnimatorRepeatMode.Reverse;
            animator.Start();

            // Must be set before the UpdateUI call below, or that call returns early.
            _isViewLoaded = true;

            Branding.TintProgressBar(_pbProgress);

            // The placeholder avatar shows as background until a photo is set.
            _ivInterlocutor.SetBackgroundResource(Resource.Drawable.me_avatar_drawable);

            _pbProgress.Animate();
            UpdateUI();

            return view;
        }

        /// <summary>
        /// The toolbar exists only once the activity is created, so UpdateUI runs again to color
        /// it.
        /// </summary>
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            if (Activity is BaseActivity activity)
            {
                activity.AddToolbar(Resource.Id.toolbar);
            }

            UpdateUI();
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);

            // On first attach the view isn't inflated yet, so this call returns early.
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

            // With a cached photo, the view lets go of it before it is recycled; without one, only
            // the image is cleared and the background stays.
            if (_cachedBitmap != null)
            {
                ClearInterlocutorBackgroundImage();
                ClearCachedImage();
            }
            else
            {
                _ivInterlocutor.SetImageBitmap(null);
            }
        }

        /// <summary>
        /// async void: calls can overlap while one awaits the photo, and callers cannot await or
        /// catch it. Returns at once with no model, when not added, while removing or detached, or
        /// before the view exists.
        /// </summary>
        public async void UpdateUI()
        {
            if (ViewModel == null || !IsAdded || IsRemoving || IsDetached || !_isViewLoaded)
            {
                return;
            }

            if (Activity is BaseActivity activity)
            {
                var toolbar = View?.FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                if (toolbar != null)
                {
                    // This device's call: the branded toolbar color when branding is on, else
                    // colorTint; a call on another device gets colorRed regardless of branding.
                    var colorResId = ViewModel.CurrentDeviceCall
                        ? Branding.Enabled
                            ? activity.GetAttributeRef(Resource.Attribute.toolbarBackground)
                                : Resource.Color.colorTint
                            : Resource.Color.colorRed;

                    _lytRoot.SetBackgroundResource(colorResId);
                    toolbar.SetBackgroundResource(colorResId);
                }

                var txtHeader = View?.FindViewById<TextView>(Resource.Id.txt_header);
                if (txtHeader != null)
                {
                    txtHeader.Text = ViewModel.ConnectedOnAnotherDeviceStatusFormated;
                    // TextSize is in scaled pixels.
                    txtHeader.TextSize = 16;
                }
            }

            _lblLanguages.Text = ViewModel.LanguagesFormated;
            _lblServiceType.Text = ViewModel.ServiceTypeFormated;

            // A rating of exactly 0 counts as no rating and hides the view.
            if (ViewModel.InterlocutorRating != default(double))
            {
                _vRating.Rating = ViewModel.InterlocutorRating;
                _vRating.Visibility = ViewStates.Visible;
            }
            else
            {
                _vRating.Visibility = ViewStates.Gone;
            }
            
            if (!string.IsNullOrEmpty(ViewModel.InterlocutorFullName))
            {
                _lblInterlocutorName.Text = ViewModel.InterlocutorFullName;
                _lblInterlocutorName.Visibility = ViewStates.Visible;
            }
            else
            {
                _lblInterlocutorName.Text = null;
                _lblInterlocutorName.Visibility = ViewStates.Gone;
            }

            if (!string.IsNullOrEmpty(ViewModel.InterlocutorCompany))
            {
                _lblInterlocutorCompanyName.Text = ViewModel.InterlocutorCompany;
                _lblInterlocutorCompanyName.Visibility = ViewStates.Visible;
                _ivInterlocutorCompany.Visibility = ViewStates.Visible;
            }
            else
            {
                _lblInterlocutorCompanyName.Text = null;
                _lblInterlocutorCompanyName.Visibility = ViewStates.Gone;
                _ivInterlocutorCompany.Visibility = ViewStates.Gone;
            }

            _lblConnectionStatus.Text = ViewModel.SearchTextFormated;

            var photoUrl = ViewModel.InterlocutorImageUrl(256)?.ToString();

            if (!string.IsNullOrEmpty(photoUrl))
            {
                // Clears the placeholder and current image first; if the URL is unchanged,
                // LoadInterpreterImageAsync puts the cached bitmap back.
                ClearInterlocutorBackgroundImage();

                await LoadInterpreterImageAsync(photoUrl);
            }
            else if (ViewModel.HasInterpreter)
            {
                ClearCachedImage();

                _ivInterlocutor.SetImageBitmap(null);
                _ivInterlocutor.SetBackgroundResource(Resource.Drawable.default_avatar);
            }

            if (ViewModel.IsPersistentRolloverAvailable())
            {
                // The transition runs only on a real visibility change, so repeated UpdateUI calls
                // don't animate again.
                if (_lytPersistentRolloverRoot.Visibility != ViewStates.Visible)
                {
                    TransitionManager.BeginDelayedTransition(_lytRoot);
                    _lytPersistentRolloverRoot.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                if (_lytPersistentRolloverRoot.Visibility != ViewStates.Gone)
                {
                    TransitionManager.BeginDelayedTransition(_lytRoot);
                    _lytPersistentRolloverRoot.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Downloads only when the URL differs from the cached one; the view model is checked after
        /// each await because it can be destroyed while the fragment waits.
        /// </summary>
        private async Task LoadInterpreterImageAsync(string url)
        {
            if (_ivInterlocutor != null && !string.IsNullOrEmpty(url))
            {
                if (url != _cachedBitmapUrl)
                {
                    await ImageHelper.ConfigureImageService() ;

                    if (ViewModel == null || ViewModel.IsDestroyed)
                    {
                        return;
                    }

                    // These are 0 if the view hasn't been laid out yet and are passed on
                    // unchanged.
                    var width = _ivInterlocutor.Width;
                    var height = _ivInterlocutor.Height;

                    var drawable = await ImageHelper.LoadCircularFromUrl(url, width, height);

                    if (ViewModel == null || ViewModel.IsDestroyed)
                    {
                        return; //checking it again cause http task could cancelled
                    }

                    if (drawable != null)
                    {
                        // The new bitmap is cached and shown before the old one is recycled, so
                        // the view never draws a recycled bitmap.
                        var prevBitmap = _cachedBitmap;
                        _cachedBitmap = drawable.Bitmap;
                        _cachedBitmapUrl = url;

                        var currentImageBitmap = (_ivInterlocutor?.Drawable as BitmapDrawable)?.Bitmap;

                        if (currentImageBitmap != _cachedBitmap)
                        {
                            _ivInterlocutor?.SetImageBitmap(_cachedBitmap);
                        }

                        // If the loader returned the same Bitmap instance, recycling it would
                        // destroy the bitmap on screen.
                        if (prevBitmap != _cachedBitmap)
                        {
                            prevBitmap?.Recycle();
                        }
                    }
                }
                else if (_cachedBitmap != null)
                {
                    // Same URL as the cache: reuse the bitmap without downloading.
                    _ivInterlocutor?.SetImageBitmap(_cachedBitmap);
                }
            }
        }

        private void ClearInterlocutorBackgroundImage()
        {
            if (_ivInterlocutor != null)
            {
                // The background is one of the app's avatar drawables, whose bitmap is shared, so
                // it is let go, not recycled.
                _ivInterlocutor.Background = null;
                // Takes the cached bitmap off the view so ClearCachedImage can recycle it
                // afterwards, as in OnDestroyView and OnCreateView.
                _ivInterlocutor.SetImageBitmap(null);
            }
        }

        private void ClearCachedImage()
        {
            // Recycle frees the pixel memory, so the bitmap must no longer be shown by any view.
            _cachedBitmap?.Recycle();
            _cachedBitmap = null;
            _cachedBitmapUrl = null;
        }

        private async void BtnPersistentRolloverOnClick(object sender, EventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }

            if (_btnPersistentRollover != null)
            {
                // Disabled while the rollover runs so repeated taps don't start another.
                _btnPersistentRollover.Enabled = false;
            }

            await ViewModel.RolloverVideoCall();

            if (_btnPersistentRollover != null)
            {
                _btnPersistentRollover.Enabled = true;
            }
        }
    }
}
