/*
 * Shows the notes for one appointment as a list of date headers and notes, with a reply box, a
 * send button, and pull-to-refresh for older pages. The activity reads the appointment id from the
 * intent and restores view-model state from a saved or intent bundle. It then loads through the
 * view model, with the _dataUpdated flag allowing one load per visible session; OnPause and
 * OnNewIntent clear that flag. View-model property changes are routed to UpdateUI,
 * UpdateRefreshControlUI or UpdateReplyUI. LoadData and the send handler check IsDeactivated again
 * after awaiting, and after loads, sends and new-note events the list moves to its last row.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Android.Adapters;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Helpers.BundleExtensions;
using TORRINOR.Mobile.Android.Screens.Appointment;
using TORRINOR.Mobile.Android.Screens.Base;
using TORRINOR.Mobile.Android.Screens.Interpreter;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models;
using TORRINOR.Mobile.UIController.Models.Note;
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Android.Screens.Note
{
    /// <summary>
    /// SingleTask launch means reopening the screen for another appointment arrives in OnNewIntent
    /// instead of creating a second instance. Orientation changes are declared as handled, so they
    /// don't recreate the activity.
    /// </summary>
    [Activity(LaunchMode = LaunchMode.SingleTask, ConfigurationChanges = ConfigChanges.Orientation, Theme = "@style/AppTheme.NorlaRo")]
    public class AppointmentNotesScreen : CallStateScreenBase<AppointmentNotesViewModel>
    {
        /// <summary>
        /// Intent extra key for the appointment id. It is also passed on to the info screen opened
        /// from the menu.
        /// </summary>
        public const string AppointmentIdParam = "appointment_id";

        private View _vRoot;
        private ListView _lvNotes;
        /// <summary>
        /// Guard for the one load per visible session. UpdateData sets it, and OnPause and
        /// OnNewIntent clear it so the next UpdateData call loads again.
        /// </summary>
        private bool _dataUpdated = false;
        private TextView _tvTitle;
        private AppCompatEditText _etReply;
        private AppCompatButton _btnReply;
        private SwipeRefreshLayout _swipeRefreshLayout;

        public override string Tag => nameof(AppointmentNotesScreen);

        #region Method

        public override bool OnSupportNavigateUp()
        {
            CloseAnimated();

            return true;
        }

        public override void OnBackPressed()
        {
            CloseAnimated();
        }

        #endregion // Methods

        #region Activity Lifecycle
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Branding.ApplySkin(this);

            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.screen_appointment_notes);

            // -1 stands for no appointment id given.
            ViewModel.AppointmentId = Intent.GetIntExtra(AppointmentIdParam, -1);

            AddToolbar(Resource.Id.toolbar);

            //Loader
            AddLoader(Resource.Id.v_loader_container);

            _tvTitle = FindViewById<TextView>(Resource.Id.tv_title);
            _tvTitle.TextSize = 16;

            _vRoot = FindViewById<View>(Resource.Id.lyt_root);
            _swipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.swipe_refresh_layout);
            _swipeRefreshLayout.Refresh += SwipeRefreshLayoutOnRefresh;

            _lvNotes = FindViewById<ListView>(Resource.Id.lv_notes);
            _lvNotes.ItemClick += LvNotesOnItemClick;

            _etReply = FindViewById<AppCompatEditText>(Resource.Id.et_reply);
            _etReply.FocusChange += OnReplyFocusChange;

            _btnReply = FindViewById<AppCompatButton>(Resource.Id.btn_send);
            _btnReply.Click += BtnReplyOnClick;

            var toolbar = FindViewById(Resource.Id.toolbar);
            // The toolbar background comes from the primary color resource. The null-conditional
            // skips this when the layout has no toolbar view.
            var toolbarColor = ContextCompat.GetColor(this, Resource.Color.primary);
            toolbar?.SetBackgroundColor(new global::Android.Graphics.Color(toolbarColor));

            // The list mixes date headers and notes; a recycled view is reused only when its type
            // matches.
            var adapter = new BaseListAdapter<NoteItemModelBase>((item, convertView, parent, position) =>
            {
                if (item.ItemType == NoteItemModelBase.ItemTypeEnum.Date)
                {
                    if (convertView == null || !(convertView is AllNotesHeaderView))
                        convertView = new AllNotesHeaderView(this);

                    ((AllNotesHeaderView)convertView).SetData(((NoteDateItemModel)item).CreatedDateFormated);
                    return convertView;
                }

                if (item.ItemType == NoteItemModelBase.ItemTypeEnum.Note)
                {
                    if (convertView == null || !(convertView is NoteView noteView))
                        convertView = new NoteView(this);

                    ((NoteView)convertView).SetData((NoteItemModel)item);
                    return convertView;
                }

                // An item that is neither a date nor a note gets no view.
                return null;
            });

            // The adapter's items are the view model's ConsolidatedNotes, assigned before any load
            // starts.
            adapter.Items = ViewModel.ConsolidatedNotes;
            _lvNotes.Adapter = adapter;

            // With saved state, the view model is rebuilt from that bundle. Otherwise IntentInit
            // may take state from a "dataBundle" intent extra.
            if (savedInstanceState != null)
            {
                var viewModel = GetViewModel();
                var bundle = savedInstanceState;

                // The state may be nested under "dataBundle", or may sit directly in the saved
                // bundle.
                if(savedInstanceState.ContainsKey("dataBundle"))
                {
                    bundle = savedInstanceState.GetBundle("dataBundle");
                }

                if (viewModel != null)
                {
                    viewModel.LoadState(bundle);
                }

                ViewModel = viewModel;
            }
            else
            {
                IntentInit();
            }

            // AdjustResize makes the window shrink when the soft keyboard opens, keeping the reply
            // box above it.
            Window?.SetSoftInputMode(SoftInput.AdjustResize);

            // UpdateData runs at most once until _dataUpdated is reset, so OnResume won't load a
            // second time.
            UpdateData();
            ScrollToEnd();

            // Runs a second scroll after the list has had time to lay out its items.
            Task.Delay(500).ContinueWith(t =>
            {
                ScrollToEnd();
            });
        }

        protected override void OnStart()
        {
            base.OnStart();

            ApplyStyles();

            // Subscribed here and removed in OnStop, so new-note events only move the list while
            // the screen is started.
            ViewModel.NewNoteCreated += ViewModelOnNewNoteCreated;
        }

        protected override void OnResume()
        {
            base.OnResume();

            // On first launch OnCreate has already loaded and set the flag, so this returns at
            // once. After OnPause clears the flag, this call loads the notes again.
            UpdateData();
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            // A deactivated screen ignores the new intent entirely and keeps the old appointment
            // id.
            if (IsDeactivated)
            {
                return;
            }

            // A null intent keeps the current Intent, whose id is then read again below.
            if (intent != null)
            {
                Intent = intent;
            }

            ViewModel.AppointmentId = Intent.GetIntExtra(AppointmentIdParam, -1);
            // A new appointment id needs a fresh load, so the once-only guard is cleared.
            _dataUpdated = false;

            UpdateData();
        }

        protected override void OnPause()
        {
            // Cleared on pause so returning to the screen reloads the notes.
            _dataUpdated = false;
            base.OnPause();
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            // Reads the id again from the current Intent, which OnNewIntent may have replaced.
            ViewModel.AppointmentId = Intent.GetIntExtra(AppointmentIdParam, -1);
        }

        protected override void OnStop()
        {
            ViewModel.NewNoteCreated -= ViewModelOnNewNoteCreated;
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            // The four handlers attached in OnCreate are detached here, one for one.
            _etReply.FocusChange -= OnReplyFocusChange;
            _lvNotes.ItemClick -= LvNotesOnItemClick;
            _btnReply.Click -= BtnReplyOnClick;
            _swipeRefreshLayout.Refresh -= SwipeRefreshLayoutOnRefresh;

            base.OnDestroy();
        }
        #endregion

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_appointment_notes, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The details item opens the info screen for the same appointment id with a left
            // slide. Other menu items fall through to the base handling.
            if (item.ItemId == Resource.Id.action_details)
            {
                OpenScreen<AppointmentInfoScreen>(intent =>
                {
                    intent.PutExtra(AppointmentIdParam, ViewModel.AppointmentId);
                }, Resource.Animation.anim_slide_in_left, Resource.Animation.anim_slide_out_left);

                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        private void UpdateData()
        {
            if (_dataUpdated)
            {
                return;
            }

            // Set before the deactivation check, so a call made while deactivated uses up the load
            // until the flag is reset.
            _dataUpdated = true;

            if (IsDeactivated)
            {
                return;
            }

            LoadData();
        }

        private async void LoadData()
        {
            // The screen may be deactivated while this awaits, so views are touched only after the
            // check below.
            await ViewModel.Load();

            if (IsDeactivated)
            {
                return;
            }

            // Count includes date header rows. For example, 3 headers and 7 notes give lastIndex
            // 9, while an empty list gives -1 and leaves the selection alone.
            var lastIndex = _lvNotes.Count - 1;

            if (lastIndex >= 0)
            {
                this._lvNotes.SetSelection(lastIndex);
            }

            ValidationHelper.CheckOrShowError();

            // The title, the refresh control and the reply box are refreshed only after the load
            // completes.
            UpdateUI();
        }

        private void IntentInit()
        {
            var intent = Intent;

            if (intent != null)
            {
                // Only an intent carrying a "dataBundle" extra restores view-model state.
                // Otherwise the view model keeps just the id read in OnCreate.
                if (intent.HasExtra("dataBundle"))
                {
                    var viewModel = GetViewModel();
                    var bundle = intent.GetBundleExtra("dataBundle");

                    if (viewModel != null)
                    {
                        viewModel.LoadState(bundle);
                    }

                    ViewModel = viewModel;
                }
            }
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            var viewModel = ViewModel;

            if (viewModel == null)
            {
                return;
            }

            // State is written straight into outState, not nested under "dataBundle". OnCreate
            // accepts either layout when restoring.
            viewModel.SaveState(outState);
        }

        protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            base.OnModelPropertyChanged(sender, propertyChangedEventArgs);

            // HasMorePages and Reply each update only their own control; any other property
            // redraws the whole screen.
            if (propertyChangedEventArgs.PropertyName == nameof(ViewModel.HasMorePages))
            {
                UpdateRefreshControlUI();
            }
            else if (propertyChangedEventArgs.PropertyName == nameof(ViewModel.Reply))
            {
                UpdateReplyUI();
            }
            else
            {
                UpdateUI();
            }
        }

        private async void LoadNextData()
        {
            // Loads the next page without scrolling afterwards and without an IsDeactivated check,
            // since no views are touched here.
            await ViewModel.LoadNextItems();

            ValidationHelper.CheckOrShowError();
        }

        private void ShowOverlappedFragment(global::Android.Support.V4.App.Fragment fragment, string tag)
        {
            // The fragment is shown in the loader container, with enter, exit, pop-enter and
            // pop-exit animations.
            ShowFragment(Resource.Id.v_loader_container, fragment, tag, Resource.Animation.anim_slide_up, Resource.Animation.anim_slide_out_left, Resource.Animation.anim_slide_out_right, Resource.Animation.anim_slide_in_left);
        }

        private void HideOverlappedFragment(global::Android.Support.V4.App.Fragment fragment)
        {
            // Pops the top back-stack entry only when one exists, so an empty stack is left alone.
            if (SupportFragmentManager.BackStackEntryCount > 0)
            {
                SupportFragmentManager.PopBackStack();
            }
        }

        private void ApplyStyles()
        {
        }

        private void UpdateUI()
        {
            if (IsDeactivated)
            {
                return;
            }

            // The title shows the view model's formatted appointment id rather than a fixed
            // string.
            _tvTitle.Text = ViewModel.AppointmentIdFormated;

            UpdateRefreshControlUI();

            // The stored reply is written only into an empty box, so text being typed is kept.
            if (string.IsNullOrEmpty(_etReply.Text))
            {
                UpdateReplyUI();
            }
        }

        private void UpdateRefreshControlUI()
        {
            if (IsDeactivated)
            {
                return;
            }

            // Pull-to-refresh loads older notes, so it is enabled only while more pages exist.
            if (ViewModel.HasMorePages)
            {
                _swipeRefreshLayout.Enabled = true;
            }
            else
            {
                _swipeRefreshLayout.Enabled = false;
            }
        }

        private void UpdateReplyUI()
        {
            if (IsDeactivated)
            {
                return;
            }

            // Overwrites the box with the view model's reply. A Reply property change calls this
            // directly, while UpdateUI calls it only for an empty box.
            _etReply.Text = ViewModel.Reply;
        }

        private void CloseAnimated()
        {
            // The slide-right animations reverse the left slide used when opening the details
            // screen.
            CloseScreen(Resource.Animation.anim_slide_in_right, Resource.Animation.anim_slide_out_right);
        }

        private void ScrollToEnd()
        {

            // Posted so it runs after the list has laid out the latest adapter data.
            _lvNotes?.Post(() =>
            {
                // Count is read when the posted action runs, not when it was posted, and is 0 if
                // no adapter is set.
                var count = _lvNotes?.Adapter == null ? 0 : _lvNotes.Adapter.Count;

                if (count > 0)
                {
                    // For example, 10 rows scroll smoothly to position 9.
                    _lvNotes?.SmoothScrollToPosition(count - 1);
                }
            });
        }

        private void ViewModelOnNewNoteCreated(object sender, EventArgs e)
        {
            // The list may already be torn down once deactivated, so nothing is moved.
            if (IsDeactivated)
            {
                return;
            }

            // Jumps without animation to the last row, header or note, whenever the view model
            // raises a new note.
            var lastIndex = _lvNotes.Count - 1;

            if (lastIndex >= 0)
            {
                this._lvNotes.SetSelection(lastIndex);
            }
        }

        private void LvNotesOnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
        }

        private void SwipeRefreshLayoutOnRefresh(object sender, EventArgs e)
        {
            // The next page is requested only while HasMorePages is true. UpdateRefreshControlUI
            // already disables pull-to-refresh otherwise, so this is a second check.
            if (ViewModel.HasMorePages)
            {
                LoadNextData();
            }

            // The spinner is hidden at once; the page loads without it.
            _swipeRefreshLayout.Refreshing = false;
        }

        private async void BtnReplyOnClick(object sender, EventArgs e)
        {
            // The typed text is copied to the view model before sending.
            ViewModel.Reply = _etReply.Text;

            // After the send completes, the list jumps to its last row, unless the screen was
            // deactivated while waiting.
            await ViewModel.SendNote();

            if (IsDeactivated)
            {
                return;
            }

            var lastIndex = _lvNotes.Count - 1;

            if (lastIndex >= 0)
            {
                this._lvNotes.SetSelection(lastIndex);
            }
        }

        private async void OnReplyFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // On gaining focus the list scrolls at once and again 500 ms later, by which time the
            // window may have resized for the keyboard. Losing focus does nothing.
            if (e.HasFocus)
            {
                ScrollToEnd();

                await Task.Delay(500).ContinueWith(t =>
                {
                    ScrollToEnd();
                });
            }
        }
    }
}
