/*
 * Displays one uploaded appointment signature image. The signature id, company and company image
 * URL arrive as intent extras. CreateViewModel turns them into a view model, and UpdateUI then
 * loads the image into the signature view. Both steps run on create and again on restart. Back and
 * toolbar-up both close the screen with an animation.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Screens.Base;
using TORRINOR.Mobile.UIController.Models.Appointment;

namespace TORRINOR.Mobile.Android.Screens.Appointment
{
    [Activity(Theme = "@style/AppTheme.NorlaRo", LaunchMode = LaunchMode.SingleTask,
        ConfigurationChanges = ConfigChanges.Orientation)]
    public class AppointmentSignatureUploadScreen : CallStateScreenBase<AppointmentSignatureUploadViewModel>
    {
        public const string AppointmentSignatureIdParam = "appointment_signature_id";
        public const string CompanyParam = "company";
        public const string CompanyImageUrlParam = "company_image_url";

        AppCompatImageView _ivSignature;

        public override string Tag => nameof(AppointmentSignatureUploadScreen);

        public override bool OnSupportNavigateUp()
        {
            CloseAnimated();
            // Returning true marks the up navigation as handled.
            return true;
        }

        public override void OnBackPressed()
        {
            CloseAnimated();
        }

        #region Lifecycle

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.appointment_signature_upload);
            AddToolbar(Resource.Id.toolbar, 0,0, Resource.Style.ToolbarTitle_SemiBold);

            _ivSignature = FindViewById<AppCompatImageView>(Resource.Id.iv_signature);

            CreateViewModel();
            UpdateUI();
        }

        protected override void OnRestart()
        {
            base.OnRestart();

            // Re-reads the extras and reloads the image each time the stopped screen is shown
            // again.
            CreateViewModel();
            UpdateUI();
        }

        #endregion

        #region Private methods

        void UpdateUI()
        {
            if (ViewModel != null)
                LoadSignatureImage();
        }

        void CreateViewModel()
        {
            // -1 marks a missing id. In that case no view model is assigned, so a null ViewModel
            // stays null and UpdateUI skips loading the image.
            var signatureId = Intent.GetIntExtra(AppointmentSignatureIdParam, -1);
            var company = Intent.GetStringExtra(CompanyParam);
            var companyImageUrl = Intent.GetStringExtra(CompanyImageUrlParam);

            if (signatureId != -1)
                ViewModel = AppointmentUploadsViewModel.GetAppointmentSignatureUploadViewModel(signatureId, company,
                    companyImageUrl);
        }

        /// <summary>
        /// Because this is async void, the lifecycle callers do not wait for it; the image is
        /// applied whenever ApplyBitmap completes. A null view model passes a null URL.
        /// </summary>
        async void LoadSignatureImage() => await ImageHelper.ApplyBitmap(_ivSignature, ViewModel?.AppointmentSignatureUrl, false);

        #endregion
    }
}
