/*
 * Shows one expense that belongs to an appointment and lets the user edit it: its category,
 * vendor, distance or amount, note and receipt photo. OnCreate finds the views, attaches handlers
 * and seeds the view model from saved state or from intent extras. The first OnResume loads the
 * view model once, and swipe-to-refresh can reload it later. Each field writes its value into the
 * view model when it loses focus, and UpdateUI then redraws the whole form from the view model.
 * Save and delete go through the view model, check for errors with ValidationHelper, and close the
 * screen on success.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Button;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Helpers.BundleExtensions;
using TORRINOR.Mobile.Android.Platform;
using TORRINOR.Mobile.Android.Screens.Base;
using TORRINOR.Mobile.Domain.Api.Base;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common;
using TORRINOR.Mobile.Infrastructure.Common.Helpers;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.Common.Photo;
using TORRINOR.Mobile.UIController.Factories;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models.Dialogs;
using TORRINOR.Mobile.UIController.Models.Expenses;
using TORRINOR.Mobile.UIController.Theming;
using PopupMenu = Android.Support.V7.Widget.PopupMenu;

namespace TORRINOR.Mobile.Android.Screens.Expenses
{
    /// <summary>
    /// SingleTop reuses the instance already on top of the stack. ScreenSize in
    /// ConfigurationChanges keeps a screen-size change from recreating the activity.
    /// </summary>
    [Activity(Theme = "@style/AppTheme.NorlaRo",
        LaunchMode = LaunchMode.SingleTop,
        ConfigurationChanges = ConfigChanges.ScreenSize)]
    public class ExpenseScreen : CallStateScreenBase<ExpenseViewModel>, PopupMenu.IOnMenuItemClickListener
    {
        /// <summary>
        /// Intent extra keys read in OnCreate, and only when present. If ExpenseIdParam is absent,
        /// ExpenseId keeps the view model's own value, and UpdateUI labels the button "Create"
        /// whenever ExpenseId has no value.
        /// </summary>
        public const string AppointmentIdParam = "AppointmentIdParam";
        public const string ExpenseIdParam = "ExpenseIdParam";

        /// <summary>
        /// Flag extras that are copied into the view model. InterpreterDistanceParam is carried as
        /// a double and cast to decimal on read.
        /// </summary>
        public const string CanEditExpensesParam = "CanEditExpensesParam";
        public const string DistanceRuleConfiguredParam = "DistanceRuleConfiguredParam";
        public const string InterpreterDistanceParam = "InterpreterDistanceParam";

        public override string Tag => nameof(ExpenseScreen);

        #region UI

        private TextView _actionBarTitle;

        private View _vRoot;
        private View _vCallerStatus;
        private AppCompatTextView _tvCallerStatus;

        private SwipeRefreshLayout _swipeRefreshLayout;

        /// <summary>
        /// Set by the first UpdateData call and never cleared here, so only the first OnResume
        /// loads data. Later reloads come only from swipe-to-refresh.
        /// </summary>
        private bool _dataUpdated;

        private CardView _card;
        private AppCompatImageView _ivUserPicture;
        private AppCompatTextView _tvUserName;
        private AppCompatImageView _ivPhoto;
        private TextInputLayout _tilCategory;
        private TextInputEditText _etCategory;
        private TextInputLayout _tilVendor;
        private TextInputEditText _etVendor;
        private View _vCalculationType;
        private MaterialButton _btnByMile;
        private MaterialButton _btnByAmount;
        private View _vDistanceContainer;
        private TextInputLayout _tilDistance;
        private TextInputEditText _etDistance;
        private AppCompatTextView _tvDistanceSymbol;
        private TextInputLayout _tilRoundTrip;
        private TextInputEditText _etRoundTrip;
        private View _vAmountContainer;
        private TextInputLayout _tilAmount;
        private TextInputEditText _etAmount;
        private AppCompatTextView _tvAmountSymbol;
        private TextInputLayout _tilNote;
        private TextInputEditText _etNote;
        private MaterialButton _btnSave;
        private MaterialButton _btnDelete;

        /// <summary>
        /// Lists the categories and is anchored to the category field. UpdateUI rebuilds its items,
        /// and OnMenuItemClick handles its clicks.
        /// </summary>
        private PopupMenu _popupMenu;

        /// <summary>
        /// Resolved from ICultureInfoProvider in OnCreate. The distance and amount handlers use its
        /// decimal separator to normalise and parse typed numbers.
        /// </summary>
        private NumberFormatInfo _numberFormatInfo;
        #endregion UI

        /// <summary>
        /// The up arrow and the back key both go through CloseAnimated, so they leave the screen
        /// the same way.
        /// </summary>
        public override bool OnSupportNavigateUp()
        {
            CloseAnimated();
            return true;
        }

        public override void OnBackPressed()
        {
            CloseAnimated();
        }

        /// <summary>
        /// Returns the existing ViewModel if one is set, otherwise asks ModelFactory for a new one.
        /// </summary>
        protected override ExpenseViewModel GetViewModel()
        {
            return ViewModel ?? ModelFactory.Create<ExpenseViewModel>();
        }

        public ExpenseScreen()
        {
        }

        /// <summary>
        /// Request code 2 is handled here. When PermissionCheckManager returns true for the result,
        /// the receipt download starts, the same step the "Download photo" button takes when it
        /// gets true straight away. Every other code goes to the base class.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions,
            [GeneratedEnum] Permission[] grantResults)
        {
            if (IsDeactivated)
                return;

            if (requestCode == 2)
            {
                if (PermissionCheckManager.OnRequestPermissionsResult(requestCode, permissions, grantResults))
                {
                    DownloadReceiptFile();
                }
            }
            else
            {
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
        }

        /// <summary>
        /// Looks up views and attaches handlers, each of which OnDestroy detaches, then seeds the
        /// view model. The skin and number format are set before base.OnCreate runs.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Branding.ApplySkin(this);
            _numberFormatInfo = IoCHelper.Resolve<ICultureInfoProvider>().GetNumberFormatInfo();
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.screen_expense);

            AddToolbar(Resource.Id.toolbar, 0, 0, Resource.Layout.v_custom_toolbar_title);
            AddLoader(Resource.Id.loader);

            var topBar = FindViewById(Resource.Id.toolbar);
            var color = ContextCompat.GetColor(this, Resource.Color.primary);
            topBar?.SetBackgroundColor(new Color(color));

            _actionBarTitle = FindViewById<TextView>(Resource.Id.action_bar_title);

            _vRoot = FindViewById<View>(Resource.Id.v_root);
            _vCallerStatus = FindViewById<View>(Resource.Id.v_caller_status);
            _tvCallerStatus = FindViewById<AppCompatTextView>(Resource.Id.tv_caller_status);

            _swipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.swipe_refresh_layout);
            _swipeRefreshLayout.Refresh += SwipeRefreshLayoutOnRefresh;

            _card = FindViewById<CardView>(Resource.Id.cv_card);

            _ivUserPicture = FindViewById<AppCompatImageView>(Resource.Id.iv_user_picture);
            _tvUserName = FindViewById<AppCompatTextView>(Resource.Id.tv_user_name);

            //Receipt Picture
            _ivPhoto = FindViewById<AppCompatImageView>(Resource.Id.iv_photo);
            _ivPhoto.Click += IvPhotoOnClick;

            //Category
            _tilCategory = FindViewById<TextInputLayout>(Resource.Id.til_category);
            _etCategory = FindViewById<TextInputEditText>(Resource.Id.et_category);
            _etCategory.SupportBackgroundTintList = EditTextBackgroundColor();
            // CompoundDrawableTintList only exists from API 23 on, so older devices keep their
            // default drawable tint.
            if ((int)Build.VERSION.SdkInt >= 23)
                _etCategory.CompoundDrawableTintList = EditTextTextColor();
            _etCategory.Click += EtCategoryOnClick;

            // The activity itself is the menu listener, so a picked category arrives in
            // OnMenuItemClick.
            _popupMenu = new PopupMenu(this, _etCategory);
            _popupMenu.SetOnMenuItemClickListener(this);

            //Vendor
            _tilVendor = FindViewById<TextInputLayout>(Resource.Id.til_vendor);
            _etVendor = FindViewById<TextInputEditText>(Resource.Id.et_vendor);
            _etVendor.SupportBackgroundTintList = EditTextBackgroundColor();
            _etVendor.EditorAction += EtVendorOnEditorAction;
            _etVendor.FocusChange += EtVendorOnFocusChange;

            //Distance Rule Type
            _vCalculationType = FindViewById<View>(Resource.Id.v_calculation_type);
            _btnByMile = FindViewById<MaterialButton>(Resource.Id.btn_by_mile);
            _btnByMile.Click += BtnByMileOnClick;
            _btnByAmount = FindViewById<MaterialButton>(Resource.Id.btn_by_amount);
            _btnByAmount.Click += BtnByAmountOnClick;

            //Distance
            _vDistanceContainer = FindViewById<View>(Resource.Id.v_distance_container);
            _tilDistance = FindViewById<TextInputLayout>(Resource.Id.til_distance);
            _etDistance = FindViewById<TextInputEditText>(Resource.Id.et_distance);
            _etDistance.SupportBackgroundTintList = EditTextBackgroundColor();
            _etDistance.EditorAction += EtDistanceOnEditorAction;
            _etDistance.FocusChange += EtDistanceOnFocusChange;
            _tvDistanceSymbol = FindViewById<AppCompatTextView>(Resource.Id.tv_distance_symbol);

            //Round trip
            _tilRoundTrip = FindViewById<TextInputLayout>(Resource.Id.til_round_trip);
            _etRoundTrip = FindViewById<TextInputEditText>(Resource.Id.et_round_trip);
            _etRoundTrip.SupportBackgroundTintList = EditTextBackgroundColor();

            //Total
            _vAmountContainer = FindViewById<View>(Resource.Id.v_amount_container);
            _tilAmount = FindViewById<TextInputLayout>(Resource.Id.til_amount);
            _etAmount = FindViewById<TextInputEditText>(Resource.Id.et_amount);
            _etAmount.SupportBackgroundTintList = EditTextBackgroundColor();
            _etAmount.EditorAction += EtAmountOnEditorAction;
            _etAmount.FocusChange += EtAmountOnFocusChange;
            _tvAmountSymbol = FindViewById<AppCompatTextView>(Resource.Id.tv_amount_symbol);

            //Note
            _tilNote = FindViewById<TextInputLayout>(Resource.Id.til_note);
            _etNote = FindViewById<TextInputEditText>(Resource.Id.et_note);
            _etNote.SupportBackgroundTintList = EditTextBackgroundColor();
            _etNote.FocusChange += EtNoteOnFocusChange;

            //Save/Create
            _btnSave = FindViewById<MaterialButton>(Resource.Id.btn_save);
            _btnSave.Click += BtnSaveOnClick;

            // Delete
            _btnDelete = FindViewById<MaterialButton>(Resource.Id.btn_delete);
            _btnDelete.Click += BtnDeleteOnClick;

            // Cleared until UpdateCallerStatusUI fills it after the first load or an IsOnline
            // change.
            _tvCallerStatus.Text = null;

            // A recreated activity restores the view model from the bundle written in
            // OnSaveInstanceState and does not read the intent again. Intent extras apply only on
            // a fresh start.
            if (savedInstanceState != null)
            {
                ViewModel?.LoadState(savedInstanceState);
            }
            else
            {
                if (Intent != null)
                {
                    if (Intent.HasExtra(AppointmentIdParam))
                        ViewModel.AppointmentId = Intent.GetIntExtra(AppointmentIdParam, -1);
                    if (Intent.HasExtra(ExpenseIdParam))
                        ViewModel.ExpenseId = Intent.GetIntExtra(ExpenseIdParam, -1);
                    if (Intent.HasExtra(CanEditExpensesParam))
                        ViewModel.CanEditExpenses = Intent.GetBooleanExtra(CanEditExpensesParam, false);
                    if (Intent.HasExtra(DistanceRuleConfiguredParam))
                        ViewModel.DistanceRuleConfigured = Intent.GetBooleanExtra(DistanceRuleConfiguredParam, false);
                    if (Intent.HasExtra(InterpreterDistanceParam))
                        ViewModel.InterpreterDistance = (decimal) Intent.GetDoubleExtra(InterpreterDistanceParam, 0);
                }
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        /// <summary>
        /// UpdateData is guarded by _dataUpdated, so calling it on every resume triggers at most
        /// one load.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            UpdateData();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        /// <summary>
        /// Writes view model state into the same bundle that OnCreate later passes to LoadState.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            ViewModel?.SaveState(outState);
        }

        /// <summary>
        /// Removes every handler attached in OnCreate. The null checks skip any view field that was
        /// never assigned.
        /// </summary>
        protected override void OnDestroy()
        {
            if (_swipeRefreshLayout != null)
                _swipeRefreshLayout.Refresh -= SwipeRefreshLayoutOnRefresh;
            if (_ivPhoto != null)
                _ivPhoto.Click -= IvPhotoOnClick;
            if (_etCategory != null)
                _etCategory.Click -= EtCategoryOnClick;
            if (_etVendor != null)
            {
                _etVendor.EditorAction -= EtVendorOnEditorAction;
                _etVendor.FocusChange -= EtVendorOnFocusChange;
            }
            if (_btnByMile != null)
                _btnByMile.Click -= BtnByMileOnClick;
            if (_btnByAmount != null)
                _btnByAmount.Click -= BtnByAmountOnClick;
            if (_etDistance != null)
            {
                _etDistance.EditorAction -= EtDistanceOnEditorAction;
                _etDistance.FocusChange -= EtDistanceOnFocusChange;
            }
            if (_etAmount != null)
            {
                _etAmount.EditorAction -= EtAmountOnEditorAction;
                _etAmount.FocusChange -= EtAmountOnFocusChange;
            }
            if (_etNote != null)
                _etNote.FocusChange -= EtNoteOnFocusChange;
            if (_btnSave != null)
                _btnSave.Click -= BtnSaveOnClick;
            if (_btnDelete != null)
                _btnDelete.Click -= BtnDeleteOnClick;

            base.OnDestroy();
        }

        /// <summary>
        /// The flag is set before the IsDeactivated check, so a first resume on a deactivated
        /// screen still uses up the single automatic load. LoadData is not awaited, and _firstLoad
        /// is cleared at once.
        /// </summary>
        private void UpdateData()
        {
            if (_dataUpdated)
                return;

            _dataUpdated = true;

            if (IsDeactivated)
                return;

            LoadData(_firstLoad);
            _firstLoad = false;
        }

        private bool _firstLoad = true;

        /// <summary>
        /// Only the first load turns on the refresh spinner by hand, because a swipe shows it
        /// already. After Load, the spinner is turned off, any error is shown, and the form is
        /// redrawn, unless the screen was deactivated in the meantime.
        /// </summary>
        private async Task LoadData(bool firstLoad = false)
        {
            if (firstLoad)
            {
                _swipeRefreshLayout.Refreshing = true;
            }

            await ViewModel.Load();

            if (IsDeactivated)
                return;

            _swipeRefreshLayout.Refreshing = false;

            ValidationHelper.CheckOrShowError();

            UpdateUI();
        }

        /// <summary>
        /// Redraws every control from the view model and runs after each edit and property change.
        /// The opening block enables controls from CanEdit. Later lines then overwrite enablement
        /// for category, rule type, distance and amount with finer flags, so those later values are
        /// the ones that take effect.
        /// </summary>
        private void UpdateUI()
        {
            if (IsDeactivated)
                return;

            _card.Visibility = ViewStates.Visible;

            _etCategory.Enabled = _tilCategory.Enabled = ViewModel.CanEdit;
            _etVendor.Enabled = _tilVendor.Enabled = ViewModel.CanEdit;

            _btnByMile.Enabled = ViewModel.CanEdit;
            _btnByAmount.Enabled = ViewModel.CanEdit;

            _etDistance.Enabled = _tvDistanceSymbol.Enabled = _tilDistance.Enabled = ViewModel.CanEdit;
            _etAmount.Enabled = _tvAmountSymbol.Enabled = _tilAmount.Enabled = ViewModel.CanEdit;
            _etNote.Enabled = _tilNote.Enabled = ViewModel.CanEdit;

            _btnSave.Enabled = ViewModel.CanEdit;
            _btnDelete.Enabled = ViewModel.CanEdit;

            // Interpreter User
            var imgUrl = ViewModel.CreatedByUserAccountImageUrl(64)?.ToString();
            if (!string.IsNullOrEmpty(imgUrl))
                _ivUserPicture.LoadFromUrl(imgUrl, true);
            else
                _ivUserPicture.SetImageResource(Resource.Drawable.ic_person);
            _tvUserName.Text = ViewModel.CreatedByUserAccountFullName;

            // Category
            _etCategory.Text = ViewModel.Category?.Name;
            // Overrides the CanEdit value set above for the category field.
            _etCategory.Enabled = _tilCategory.Enabled = ViewModel.CategoryIsEnabled;
            _etVendor.Text = ViewModel.Vendor;

            _vCalculationType.Visibility = ViewModel.DistanceRuleSelectorIsVisible
                ? ViewStates.Visible
                : ViewStates.Gone;
            // Overrides the CanEdit values set above. Both buttons always share one Enabled value
            // after this line.
            _vCalculationType.Enabled = _btnByAmount.Enabled = _btnByMile.Enabled = ViewModel.DistanceRuleTypeIsEnabled;
            _btnByAmount.Selected = ViewModel.DistanceCalculatedByAmount;
            _btnByMile.Selected = !ViewModel.DistanceCalculatedByAmount;

            // The selected and enabled button gets a primary tint. The selected but disabled
            // button gets primary_light. The unselected button gets gray text on a text_color_dark
            // tint.
            if (_btnByAmount.Selected)
            {
                if (_btnByAmount.Enabled)
                {
                    _btnByAmount.SetTextColor(ContextCompat.GetColorStateList(this, Resource.Color.text_color_dark));
                    _btnByAmount.SupportBackgroundTintList = ContextCompat.GetColorStateList(this, Resource.Color.primary);
                }
                else
                {
                    _btnByAmount.SetTextColor(ContextCompat.GetColorStateList(this, Resource.Color.text_color_dark));
                    _btnByAmount.SupportBackgroundTintList = ContextCompat.GetColorStateList(this, Resource.Color.primary_light);
                }
            }
            else
            {
                _btnByAmount.SetTextColor(ContextCompat.GetColorStateList(this, Resource.Color.gray));
                _btnByAmount.SupportBackgroundTintList =
                    ContextCompat.GetColorStateList(this, Resource.Color.text_color_dark);
            }

            if (_btnByMile.Selected)
            {
                // Tests _btnByAmount.Enabled, which always equals _btnByMile.Enabled after the
                // assignment above.
                if (_btnByAmount.Enabled)
                {
                    _btnByMile.SetTextColor(ContextCompat.GetColorStateList(this, Resource.Color.text_color_dark));
                    _btnByMile.SupportBackgroundTintList = ContextCompat.GetColorStateList(this, Resource.Color.primary);
                }
                else
                {
                    _btnByMile.SetTextColor(ContextCompat.GetColorStateList(this, Resource.Color.text_color_dark));
                    _btnByMile.SupportBackgroundTintList = ContextCompat.GetColorStateList(this, Resource.Color.primary_light);
                }
            }
            else
            {
                _btnByMile.SetTextColor(ContextCompat.GetColorStateList(this, Resource.Color.gray));
                _btnByMile.SupportBackgroundTintList =
                    ContextCompat.GetColorStateList(this, Resource.Color.text_color_dark);
            }

            // Distance (Miles or Kilometers)
            {
                _vDistanceContainer.Visibility = ViewModel.DistanceIsVisible
                    ? ViewStates.Visible
                    : ViewStates.Gone;

                _tvDistanceSymbol.Text = ViewModel.DistanceSymbol;
                _etDistance.Text = ViewModel.DistanceFormatted;
                // Overrides the CanEdit enablement for the distance controls.
                _etDistance.Enabled = _tvDistanceSymbol.Enabled = _tilDistance.Enabled = ViewModel.DistanceIsEnabled;

                // RoundTrip is compared with true, so both null and false hide the round-trip
                // field. It also stays hidden whenever the distance block is hidden.
                _tilRoundTrip.Visibility =
                    ViewModel.DistanceIsVisible && (ViewModel.RoundTrip == true)
                        ? ViewStates.Visible
                        : ViewStates.Gone;
            }

            // Amount (Dollars)
            {
                _vAmountContainer.Visibility = ViewModel.AmountIsVisible
                    ? ViewStates.Visible
                    : ViewStates.Gone;

                // Overrides the CanEdit enablement for the amount controls.
                _etAmount.Enabled = _tvAmountSymbol.Enabled = _tilAmount.Enabled = ViewModel.AmountIsEnabled;
                _etAmount.Text = ViewModel.AmountFormatted;
                _tvAmountSymbol.Text = ViewModel.CurrencySymbol;
            }

            // Note
            _etNote.Text = ViewModel.Note;

            // Receipt Upload Image
            UpdateReceiptPictureUI();

            // Save
            _btnSave.Visibility = ViewModel.CanEdit
                ? ViewStates.Visible
                : ViewStates.Gone;
            // "Save" when editing an existing expense, "Create" when ExpenseId has no value.
            _btnSave.Text = ViewModel.ExpenseId.HasValue
                ? "Save"
                : "Create";

            // Delete
            _btnDelete.Visibility = ViewModel.CanDelete
                ? ViewStates.Visible
                : ViewStates.Gone;

            // Caller status is also refreshed on its own when only IsOnline changes.
            UpdateCallerStatusUI();

            // The menu is cleared and refilled on every redraw. Each item's id is the category id,
            // which OnMenuItemClick passes to SelectCategory.
            _popupMenu.Menu.Clear();
            foreach (var category in ViewModel.Categories)
            {
                _popupMenu.Menu.Add(0, category.Id, 0, category.Name);
            }
        }

        /// <summary>
        /// Sets the online or offline label and the matching green or gray dot from IsOnline.
        /// </summary>
        private void UpdateCallerStatusUI()
        {
            if (IsDeactivated)
                return;

            _tvCallerStatus.Text = Resources.GetString(ViewModel.IsOnline
                ? Resource.String.CallerStatus_Online
                : Resource.String.CallerStatus_Offline);

            _vCallerStatus.SetBackgroundResource(ViewModel.IsOnline
                ? Resource.Drawable.circle_green
                : Resource.Drawable.circle_gray);
        }

        /// <summary>
        /// A receipt counts as present when an uploaded one is not marked for removal, or when a
        /// local picture waits to be uploaded. A local file is shown first, then the remote URL,
        /// then a generic "added" icon. With no receipt, the upload icon is shown.
        /// </summary>
        private void UpdateReceiptPictureUI()
        {
            if ((ViewModel.HasReceipt && !ViewModel.ShouldRemoveUploadedPicture) || ViewModel.HasReceiptToUpload)
            {
                if (!string.IsNullOrEmpty(ViewModel.ReceiptLocalPicturePath))
                {
                    _ivPhoto.LoadFromFile(ViewModel.ReceiptLocalPicturePath, false);
                }
                else
                {
                    var imgUrl = ViewModel.ReceiptImageUrl(64)?.ToString();
                    if (!string.IsNullOrEmpty(imgUrl))
                        _ivPhoto.LoadFromUrl(imgUrl, false);
                    else
                        _ivPhoto.SetImageResource(Resource.Drawable.ic_receipt_picture_added);
                }
            }
            else
            {
                _ivPhoto.SetImageResource(Resource.Drawable.ic_upload_receipt);
            }
        }

        /// <summary>
        /// Deletes only the local file. Callers clear or replace ReceiptLocalPicturePath
        /// themselves.
        /// </summary>
        private void RemoveReceiptLocalPicture()
        {
            if (!string.IsNullOrEmpty(ViewModel.ReceiptLocalPicturePath))
            {
                FileHelper.DeleteFile(ViewModel.ReceiptLocalPicturePath);
            }
        }

        /// <summary>
        /// Runs as async void from dialog and permission callbacks, and nothing awaits it. It
        /// fetches the file, shows any error, writes the file into the public Downloads folder, and
        /// registers it with DownloadManager.
        /// </summary>
        private async void DownloadReceiptFile()
        {
            using (RestServiceBase.FileContentModel fileContent = await ViewModel.DownloadFile())
            {
                if (IsDeactivated)
                    return;

                if (ValidationHelper.CheckOrShowError())
                {
                    string dirPath = global::Android.OS.Environment.GetExternalStoragePublicDirectory(global::Android.OS
                        .Environment.DirectoryDownloads).AbsolutePath;
                    // GetFileName drops any directory part of the server-supplied name, and empty,
                    // "." and ".." names abort the download. For example, "a/b/receipt.jpg"
                    // becomes "receipt.jpg".
                    var fileName = System.IO.Path.GetFileName(fileContent.Name);
                    if (string.IsNullOrEmpty(fileName) || fileName == "." || fileName == "..")
                        return;
                    // The resolved file's parent must equal the Downloads folder by ordinal
                    // comparison, so only a direct child of that folder is written. Any other
                    // result returns without a message.
                    var path = System.IO.Path.Combine(dirPath, fileName);
                    string baseFullPath = System.IO.Path.GetFullPath(dirPath).TrimEnd(System.IO.Path.DirectorySeparatorChar);
                    if (!string.Equals(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path)), baseFullPath,
                        StringComparison.Ordinal))
                        return;

                    if (fileContent.Stream == null)
                        return;

                    // File.Create overwrites a file of the same name already in Downloads.
                    using (var file = System.IO.File.Create(path))
                    {
                        // The Stream was checked for null before the file was created. The copy
                        // has to finish before the file length is passed to
                        // DownloadManager further down.
                        await fileContent.Stream.CopyToAsync(file);

                        if (IsDeactivated)
                            return;
                        // Frees the source stream once the copy is done. The outer using still
                        // disposes fileContent.
                        fileContent.Stream?.Dispose();

                        string mimeType = null;
                        string extension = global::Android.Webkit.MimeTypeMap.GetFileExtensionFromUrl(path);

                        // Fallback when MimeTypeMap gives no extension: the text after the last
                        // dot in the path, or "png" when the path has no dot.
                        if (string.IsNullOrEmpty(extension))
                        {
                            int dotPos = path.LastIndexOf('.');
                            extension = (dotPos != -1) ? path.Substring(dotPos + 1) : "png";
                        }

                        if (extension != null)
                        {
                            mimeType = global::Android.Webkit.MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension);
                        }

                        // Registers the finished file so it shows in the system downloads list.
                        // The length is read while the written file is still open, after the copy.
                        DownloadManager manager = (DownloadManager) GetSystemService(DownloadService);
                        manager.AddCompletedDownload(fileContent.Name, fileContent.Name, true, mimeType, file.Name,
                            file.Length, true);

                        Snackbar.Make(_vRoot, "Downloaded.", Snackbar.LengthShort).Show();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Clearing focus also fires FocusChange on the field that had focus. Its handler then
        /// writes the typed value into the view model, so a field's text is committed before save,
        /// toggle or refresh actions use it.
        /// </summary>
        private void HideKeyboard()
        {
            var imm = (InputMethodManager) GetSystemService(InputMethodService);
            if (CurrentFocus?.WindowToken != null)
            {
                imm?.HideSoftInputFromWindow(CurrentFocus.WindowToken, 0);
            }

            CurrentFocus?.ClearFocus();
        }
        
        /// <summary>
        /// Builds the field tint from four theme colours through StyleHelper.
        /// </summary>
        private ColorStateList EditTextBackgroundColor()
        {
            return StyleHelper.CreateColorStateList(ThemeHelper.Theme.Primary.ToAndroidColor(), ThemeHelper.Theme.GraySuperLightest.ToAndroidColor(), ThemeHelper.Theme.Primary.ToAndroidColor(), ThemeHelper.Theme.PrimaryDark.ToAndroidColor());
        }
        
        /// <summary>
        /// Like EditTextBackgroundColor, but built from gray theme colours. Used only for the
        /// category field's drawable on API 23 and up.
        /// </summary>
        private ColorStateList EditTextTextColor()
        {
            return StyleHelper.CreateColorStateList(ThemeHelper.Theme.GrayDark.ToAndroidColor(), ThemeHelper.Theme.GrayLightest.ToAndroidColor(), ThemeHelper.Theme.GrayDark.ToAndroidColor(), ThemeHelper.Theme.GrayDark.ToAndroidColor());
        }

        /// <summary>
        /// The item id is a category id, because UpdateUI adds each item with category.Id.
        /// Returning true consumes the click.
        /// </summary>
        public bool OnMenuItemClick(IMenuItem item)
        {
            if (IsDeactivated)
                return true;

            ViewModel.SelectCategory(item.ItemId);
            UpdateUI();

            return true;
        }

        /// <summary>
        /// An IsOnline change only redraws the caller status. Any other property, including an
        /// empty or null name, triggers a full UpdateUI.
        /// </summary>
        protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            base.OnModelPropertyChanged(sender, propertyChangedEventArgs);

            if (IsDeactivated)
                return;

            switch (propertyChangedEventArgs.PropertyName)
            {
                case nameof(ViewModel.IsOnline):
                    UpdateCallerStatusUI();
                    break;

                default:
                    UpdateUI();
                    break;
            }
        }

        /// <summary>
        /// Reloads without firstLoad, since the swipe gesture already shows the spinner.
        /// </summary>
        private async void SwipeRefreshLayoutOnRefresh(object sender, EventArgs e)
        {
            if (IsDeactivated)
                return;

            HideKeyboard();

            await LoadData();
        }

        /// <summary>
        /// Does nothing unless editing is allowed. With a receipt present it offers remove and,
        /// where possible, download. Without one it offers choose or take a photo.
        /// </summary>
        private void IvPhotoOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated)
                return;

            HideKeyboard();

            if (!ViewModel.CanEdit)
                return;

            if ((ViewModel.HasReceipt && !ViewModel.ShouldRemoveUploadedPicture) || ViewModel.HasReceiptToUpload)
            {
                // "Remove photo" only flags an uploaded receipt for removal, and it deletes and
                // clears a local pending picture. Both actions run when both kinds are present.
                var builder = new AlertDialog.Builder(this).SetMessage("Receipt")
                    .SetNeutralButton("Cancel", (s, a) => { })
                    .SetNegativeButton("Remove photo", (s, b) =>
                    {
                        if (IsDeactivated)
                            return;
                        if (ViewModel.HasReceipt)
                            ViewModel.ShouldRemoveUploadedPicture = true;
                        if (ViewModel.HasReceiptToUpload)
                        {
                            RemoveReceiptLocalPicture();
                            ViewModel.ReceiptLocalPicturePath = null;
                        }

                        UpdateUI();
                    });
                // Download is offered only when no local picture is pending, so it always fetches
                // the uploaded receipt.
                if (!ViewModel.HasReceiptToUpload)
                    builder.SetPositiveButton("Download photo", (s, a) =>
                    {
                        if (IsDeactivated)
                            return;

                        // When permission is already held, the download starts here. Otherwise the
                        // result later arrives in OnRequestPermissionsResult.
                        if (PermissionCheckManager.RequestExternalStoragePermissionsIfNeeded(ApplicationContext,
                            this))
                        {
                            DownloadReceiptFile();
                        }
                    });

                builder.Show();
            }
            else
            {
                new AlertDialog.Builder(this).SetMessage("Set Reciept Picture")
                    .SetNeutralButton("Cancel", (s, a) => { })
                    .SetNegativeButton("Choose photo", (s, b) =>
                    {
                        if (IsDeactivated)
                            return;

                        // The continuation runs on the UI synchronization context so it can touch
                        // views. A fault shows the inner exception's message. A non-empty path
                        // replaces any earlier local file, which is deleted first, and an empty
                        // path changes nothing.
                        PhotoGrab.Pick()
                            .ContinueWith(
                                t =>
                                {
                                    if (t.IsFaulted)
                                    {
                                        Snackbar.Make(_vRoot, $"Error: {t.Exception?.InnerException?.Message}",
                                            Snackbar.LengthLong).Show();
                                        return;
                                    }

                                    var path = t.Result;
                                    if (!string.IsNullOrEmpty(path))
                                    {
                                        RemoveReceiptLocalPicture();
                                        ViewModel.ReceiptLocalPicturePath = path;

                                        UpdateReceiptPictureUI();
                                    }
                                }, TaskScheduler.FromCurrentSynchronizationContext());
                    })
                    .SetPositiveButton("Take photo", (s, a) =>
                    {
                        if (IsDeactivated)
                            return;

                        // Same handling as "Choose photo", with the photo coming from
                        // ShootOrPickPhoto(false) instead of Pick.
                        PhotoGrab.ShootOrPickPhoto(false)
                            .ContinueWith(
                                t =>
                                {
                                    if (t.IsFaulted)
                                    {
                                        Snackbar.Make(_vRoot, $"Error: {t.Exception?.InnerException?.Message}",
                                            Snackbar.LengthLong).Show();
                                        return;
                                    }

                                    var path = t.Result;
                                    if (!string.IsNullOrEmpty(path))
                                    {
                                        RemoveReceiptLocalPicture();
                                        ViewModel.ReceiptLocalPicturePath = path;

                                        UpdateReceiptPictureUI();
                                    }
                                }, TaskScheduler.FromCurrentSynchronizationContext());
                    })
                    .Show();
            }
        }

        /// <summary>
        /// Hiding the keyboard first commits any focused field before the calculation type changes
        /// and the form is redrawn.
        /// </summary>
        private void BtnByAmountOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated)
                return;

            HideKeyboard();
            ViewModel.SetDistanceCalculatedByAmount(true);
            UpdateUI();
        }

        private void BtnByMileOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated)
                return;

            HideKeyboard();
            ViewModel.SetDistanceCalculatedByAmount(false);
            UpdateUI();
        }

        /// <summary>
        /// Opens the category menu only when editing is allowed, even though UpdateUI may have
        /// disabled the field.
        /// </summary>
        private void EtCategoryOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated)
                return;

            if (!ViewModel.CanEdit)
                return;

            HideKeyboard();
            _popupMenu.Show();
        }

        /// <summary>
        /// Next moves to the amount field if it is visible and enabled, otherwise to distance,
        /// otherwise just hides the keyboard.
        /// </summary>
        private void EtVendorOnEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (IsDeactivated)
                return;

            if (e.ActionId == ImeAction.Next)
            {
                if (_vAmountContainer.Visibility == ViewStates.Visible && _etAmount.Enabled)
                {
                    _etAmount.RequestFocus();
                    return;
                }

                if (_vDistanceContainer.Visibility == ViewStates.Visible && _etDistance.Enabled)
                {
                    _etDistance.RequestFocus();
                    return;
                }

                HideKeyboard();
            }
        }

        /// <summary>
        /// On focus loss the vendor text is written to the view model and the form redrawn, which
        /// resets every field from the view model.
        /// </summary>
        private void EtVendorOnFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (IsDeactivated)
                return;

            if (!e.HasFocus)
            {
                (sender as View)?.ClearFocus();

                ViewModel.Vendor = _etVendor.Text;
                UpdateUI();
            }
        }

        /// <summary>
        /// Both '.' and ',' are turned into the culture's decimal separator before parsing with
        /// Currency style. With separator "." the text "3,75" becomes "3.75", which gives 3.75.
        /// Empty or unparseable text sets Distance to null.
        /// </summary>
        private void EtDistanceOnFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (IsDeactivated)
                return;

            if (!e.HasFocus)
            {
                (sender as View)?.ClearFocus();

                var distanceText = _etDistance.Text;
                distanceText = distanceText.Replace(@".", _numberFormatInfo.NumberDecimalSeparator);
                distanceText = distanceText.Replace(@",", _numberFormatInfo.NumberDecimalSeparator);

                if (decimal.TryParse(distanceText, NumberStyles.Currency, _numberFormatInfo, out decimal distance))
                {
                    ViewModel.Distance = distance;
                }
                else
                {
                    ViewModel.Distance = null;
                }

                UpdateUI();
            }
        }

        /// <summary>
        /// Next always skips to the note field.
        /// </summary>
        private void EtDistanceOnEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (IsDeactivated)
                return;

            if (e.ActionId == ImeAction.Next)
            {
                _etNote.RequestFocus();
                return;
            }
        }

        /// <summary>
        /// Parsed the same way as distance. For example, with separator "," the text "12.5" becomes
        /// "12,5", which gives 12.5. Text that fails to parse sets Amount to null.
        /// </summary>
        private void EtAmountOnFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (IsDeactivated)
                return;

            if (!e.HasFocus)
            {
                (sender as View)?.ClearFocus();

                var amountText = _etAmount.Text;
                amountText = amountText.Replace(@".", _numberFormatInfo.NumberDecimalSeparator);
                amountText = amountText.Replace(@",", _numberFormatInfo.NumberDecimalSeparator);

                if (decimal.TryParse(amountText, NumberStyles.Currency, _numberFormatInfo, out decimal amount))
                {
                    ViewModel.Amount = amount;
                }
                else
                {
                    ViewModel.Amount = null;
                }

                UpdateUI();
            }
        }

        /// <summary>
        /// Next always skips to the note field.
        /// </summary>
        private void EtAmountOnEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (IsDeactivated)
                return;

            if (e.ActionId == ImeAction.Next)
            {
                _etNote.RequestFocus();
                return;
            }
        }

        /// <summary>
        /// Writes the note on focus loss, then redraws.
        /// </summary>
        private void EtNoteOnFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (IsDeactivated)
                return;

            if (!e.HasFocus)
            {
                (sender as View)?.ClearFocus();

                ViewModel.Note = _etNote.Text;
                UpdateUI();
            }
        }

        /// <summary>
        /// Asks for confirmation first. After Delete, the screen closes only when ValidationHelper
        /// finds no error, otherwise the error is shown and the screen stays open.
        /// </summary>
        private void BtnDeleteOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated)
                return;

            HideKeyboard();

            ConfirmationDialogModel
                .Create("DeleteAppointmentExpenseConfirmationDialogId")
                .Show("Confirm Deletion",
                    "Delete this expense?", async () =>
                    {
                        await ViewModel.Delete();

                        if (IsDeactivated)
                            return;

                        if (ValidationHelper.CheckOrShowError())
                        {
                            CloseAnimated();
                        }
                    }, "Delete", null, "Cancel");
        }


        /// <summary>
        /// HideKeyboard runs before Save so the focused field's text reaches the view model. On
        /// success a "Saved." snackbar appears and the screen closes. On error it stays open
        /// showing the message.
        /// </summary>
        private async void BtnSaveOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated)
                return;

            HideKeyboard();

            await ViewModel.Save();

            if (IsDeactivated)
                return;

            if (ValidationHelper.CheckOrShowError())
            {
                Snackbar.Make(_vRoot, "Saved.", Snackbar.LengthShort).Show();
                CloseAnimated();
            }
        }
    }
}
