/*
 * Shows the expenses of one appointment and lets the user open, add or refresh them. OnCreate
 * binds the views and takes the appointment id from restored state or from the launching intent.
 * OnResume calls UpdateData, which starts LoadData at most once per resume, because OnPause clears
 * the guard flag. LoadData awaits ViewModel.Load, then UpdateUI fills the totals, switches between
 * the empty and list panels, and rebuilds one ExpenseItemView row per expense. Taps on the add
 * button or on a row open ExpenseScreen with the appointment's flags, and an IsOnline change
 * redraws only the caller status.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Interop;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Helpers.BundleExtensions;
using TORRINOR.Mobile.Android.Screens.Appointment;
using TORRINOR.Mobile.Android.Screens.Base;
using TORRINOR.Mobile.Domain.Models.Expenses;
using TORRINOR.Mobile.UIController.Factories;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models.Expenses;

namespace TORRINOR.Mobile.Android.Screens.Expenses
{
    [Activity(Theme = "@style/AppTheme.NorlaRo", LaunchMode = LaunchMode.SingleInstance, ConfigurationChanges = ConfigChanges.KeyboardHidden)]
	public class AppointmentExpensesScreen : CallStateScreenBase<AppointmentExpensesViewModel>
	{
	    /// <summary>
	    /// Intent extra key read in OnCreate and also sent to AppointmentInfoScreen; the extras for
	    /// ExpenseScreen use their own literal keys.
	    /// </summary>
	    public const string AppointmentIdParam = "appointment_id";

	    /// <summary>
	    /// Stays true until the first load actually starts, so only that load turns the refresh
	    /// spinner on itself.
	    /// </summary>
	    private bool _firstLoad = true;

		private TextView _actionBarTitle;
		
		private View _vRoot;
		private View _vCallerStatus;
		private AppCompatTextView _tvCallerStatus;
		private SwipeRefreshLayout _swipeRefreshLayout;
        private View _vHintView;
        private AppCompatTextView _tvHintTitle;
        private AppCompatTextView _tvHintMessage;
        private AppCompatTextView _tvAppointmentId;
        private View _vNoExpenses;
        private View _vExpenses;
        private AppCompatTextView _tvTotalAmount;
        private LinearLayoutCompat _vExpensesContainer;
        private FloatingActionButton _fabAdd;

        /// <summary>
        /// Set by UpdateData and cleared in OnPause, so each resume triggers at most one load.
        /// </summary>
        private bool _dataUpdated;

        public override string Tag => "AppointmentExpensesScreen";

        public override bool OnSupportNavigateUp()
        {
            CloseAnimated();
            return true;
        }

        public override void OnBackPressed()
        {
            CloseAnimated();
        }

        protected override AppointmentExpensesViewModel GetViewModel()
        {
	        // Keeps a view model the base already holds and only builds a new one through the
	        // factory when there is none.
	        return ViewModel ?? ModelFactory.Create<AppointmentExpensesViewModel>();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Runs before base.OnCreate and before the layout is inflated below.
            Branding.ApplySkin(this);
            
            base.OnCreate(savedInstanceState);

		    SetContentView(Resource.Layout.FragmentExpenses);
	        AddToolbar(Resource.Id.toolbar, 0, 0, Resource.String.AppointmentExpensesScreen_Title);

            var view = FindViewById(Resource.Id.toolbar);
	        var toolbarColor = ContextCompat.GetColor(this, Resource.Color.primary);
            
            // The null-conditional call skips the colour when the layout has no toolbar view.
            view?.SetBackgroundColor(new Color(toolbarColor));

            _actionBarTitle = FindViewById<TextView>(Resource.Id.tvActionBarTitle);

            _vRoot = FindViewById<View>(Resource.Id.vRoot);
            _vCallerStatus = FindViewById<View>(Resource.Id.vCallerStatus);
            _tvCallerStatus = FindViewById<AppCompatTextView>(Resource.Id.tvCallerStatus);
            _swipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            _swipeRefreshLayout.Refresh += SwipeRefreshLayoutOnRefresh;

            _vHintView = FindViewById<View>(Resource.Id.vHintView);
            _tvHintTitle = FindViewById<AppCompatTextView>(Resource.Id.tvHintTitle);
            _tvHintMessage = FindViewById<AppCompatTextView>(Resource.Id.tvHintMessage);
            _tvAppointmentId = FindViewById<AppCompatTextView>(Resource.Id.tvAppointmentId);
            _vNoExpenses = FindViewById<View>(Resource.Id.vNoExpenses);
            _vExpenses = FindViewById<View>(Resource.Id.vExpenses);
            _tvTotalAmount = FindViewById<AppCompatTextView>(Resource.Id.tvTotalAmount);
            _vExpensesContainer = FindViewById<LinearLayoutCompat>(Resource.Id.vExpensesContainer);
            _fabAdd = FindViewById<FloatingActionButton>(Resource.Id.fabAdd);
            _fabAdd.Click += FabAddOnClick;

            // Status text stays blank until UpdateCallerStatusUI runs after the first load.
            _tvCallerStatus.Text = null;
            if (savedInstanceState != null)
            {
	            // Restored state wins over the intent; with no view model nothing is restored.
	            ViewModel?.LoadState(savedInstanceState);
            }
            else if (Intent != null)
            {
                if (Intent.HasExtra(AppointmentIdParam))
		        {
			        // Only set when the extra exists, so otherwise AppointmentId keeps whatever
			        // value the view model already has.
			        ViewModel.AppointmentId = Intent.GetIntExtra(AppointmentIdParam, -1);
		        }
	        }
        }

		protected override void OnStart()
        {
            base.OnStart();
        }
		
        protected override void OnResume()
        {
            base.OnResume();
            UpdateData();
        }

        protected override void OnPause()
        {
            // Clearing the flag here makes the next OnResume, for example on return from
            // ExpenseScreen, load fresh data.
            _dataUpdated = false;
            base.OnPause();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }
        
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Runs after the base call so the model writes into the same bundle that OnCreate
            // later hands to LoadState.
            ViewModel?.SaveState(outState);
        }

        protected override void OnDestroy()
        {
            // The null checks cover the case where OnCreate stopped before the handlers were
            // attached.
            if (_swipeRefreshLayout != null)
            {
	            _swipeRefreshLayout.Refresh -= SwipeRefreshLayoutOnRefresh;
            }
            
            if (_fabAdd != null)
            {
	            _fabAdd.Click -= FabAddOnClick;
            }

            base.OnDestroy();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_booking, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_booking)
            {
                OpenScreen<AppointmentInfoScreen>(intent =>
                {
                    intent.PutExtra(AppointmentIdParam, ViewModel.AppointmentId);
                });
                
                return true;
            }
            
            return base.OnOptionsItemSelected(item);
        }

        #region Helper methods

        /// <summary>
        /// The flag is set before the IsDeactivated check, so a resume that arrives while
        /// deactivated still uses up its load until the next pause. LoadData is not awaited, so
        /// _firstLoad is cleared as soon as the load starts, not when it ends.
        /// </summary>
        private void UpdateData()
        {
	        if (_dataUpdated)
	        {
		        return;
	        }
	        _dataUpdated = true;

	        if (IsDeactivated)
	        {
		        return;
	        }

	        LoadData(_firstLoad);
	        _firstLoad = false;
        }

        /// <summary>
        /// On the first load the spinner is turned on here. A pull-to-refresh already shows it, so
        /// that path passes false. If the screen is deactivated while Load is awaited, the method
        /// returns before hiding the spinner or touching any views.
        /// </summary>
        private async Task LoadData(bool firstLoad = false)
        {
	        if (firstLoad)
			{
                _swipeRefreshLayout.Refreshing = true;
            }

            await ViewModel.Load();

            if (IsDeactivated)
            {
                return;
            }

	        _swipeRefreshLayout.Refreshing = false;

            ValidationHelper.CheckOrShowError();

	        UpdateUI();
        }

        private void UpdateUI()
        {
            if (IsDeactivated)
            {
                return;
            }

            _tvAppointmentId.Text = ViewModel.AppointmentIdFormatted;
	        _tvTotalAmount.Text = ViewModel.TotalAmountFormatted;

	        // An empty list switches the hint message, hides the list panel and drops any rows
	        // left from an earlier load.
	        if (ViewModel.Expenses.Count == 0)
	        {
		        _tvHintTitle.Text = GetString(Resource.String.AppointmentExpensesScreen_Expenses_HintTitle);
		        _tvHintMessage.Text = GetString(Resource.String.AppointmentExpensesScreen_NoExpenses_HintMessage);

				_vNoExpenses.Visibility = ViewStates.Visible;
				_vExpenses.Visibility = ViewStates.Gone;
				// Each row's click handler is removed before RemoveAllViews so no detached row
				// still holds a handler on this screen.
				for (int i = 0; i < _vExpensesContainer.ChildCount; i++)
				{
					var childView = _vExpensesContainer.GetChildAt(i);
					childView.Click -= ExpenseItemViewOnClick;
				}
				_vExpensesContainer.RemoveAllViews();
	        }
	        else
	        {
		        _tvHintTitle.Text = GetString(Resource.String.AppointmentExpensesScreen_Expenses_HintTitle);
		        _tvHintMessage.Text = GetString(Resource.String.AppointmentExpensesScreen_Expenses_HintMessage);

		        _vNoExpenses.Visibility = ViewStates.Gone;
		        _vExpenses.Visibility = ViewStates.Visible;
		        
		        for (int i = 0; i < _vExpensesContainer.ChildCount; i++)
		        {
			        var childView = _vExpensesContainer.GetChildAt(i);
			        childView.Click -= ExpenseItemViewOnClick;
		        }
		        _vExpensesContainer.RemoveAllViews();
                
		        // Rows are rebuilt from scratch on every call: with 3 expenses the container ends
		        // up holding 3 new full-width ExpenseItemView rows of content height, whatever it
		        // held before.
		        foreach (var expense in ViewModel.Expenses)
		        {
			        // Add expense item element to the view
			        var viewHolder = new ExpenseItemView(this);
			        viewHolder.Update(expense);
			        viewHolder.Click += ExpenseItemViewOnClick;

			        // Add item to the view
			        _vExpensesContainer.AddView(viewHolder, new ViewGroup.LayoutParams(
				        ViewGroup.LayoutParams.MatchParent,
				        ViewGroup.LayoutParams.WrapContent));
		        }
	        }

            UpdateCallerStatusUI();

            // Checked again on every UpdateUI, so the add button follows CanEditExpenses after
            // each reload or model change.
            _fabAdd.Visibility = ViewModel.CanEditExpenses ? ViewStates.Visible : ViewStates.Gone;
        }

        private void UpdateCallerStatusUI()
        {
	        if (IsDeactivated)
	        {
		        return;
	        }

	        // Online gives the available label and a green oval; offline gives the not-available
	        // label and the grey selector shape.
	        _tvCallerStatus.Text = Resources.GetString(ViewModel.IsOnline 
            ? Resource.String.label_is_available
            : Resource.String.label_is_not_available);

	        _vCallerStatus.SetBackgroundResource(
		        ViewModel.IsOnline ? Resource.Drawable.shape_oval_green : Resource.Drawable.shape_oval_grey_in_selector);
        }

		protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			base.OnModelPropertyChanged(sender, propertyChangedEventArgs);

			// Only the exact name IsOnline takes the cheap path. Every other name, including a
			// null or empty one, rebuilds all the rows.
			if (propertyChangedEventArgs.PropertyName == "IsOnline")
			{
				UpdateCallerStatusUI();
			}
			else
			{
				UpdateUI();
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// async void because it is an event handler. It calls LoadData without the first-load
		/// flag, since the layout has already shown its own spinner.
		/// </summary>
		private async void SwipeRefreshLayoutOnRefresh(object sender, EventArgs e)
		{
			await LoadData();
		}

		private void FabAddOnClick(object sender, EventArgs e)
		{
			if (IsDeactivated)
			{
				return;
			}

			// Unlike a row tap, this passes no ExpenseIdParam extra.
			OpenScreen<ExpenseScreen>(intent =>
			{
				intent.PutExtra("AppointmentIdParam", ViewModel.AppointmentId);
				intent.PutExtra("CanEditExpensesParam", ViewModel.CanEditExpenses);
				intent.PutExtra("DistanceRuleConfiguredParam", ViewModel.DistanceRuleConfigured);
				// The distance extra is added only when a value exists, so the receiving screen
				// can tell absence from zero. The cast fixes the extra's type as double.
				if (ViewModel.InterpreterDistance.HasValue)
				{
					intent.PutExtra("InterpreterDistanceParam", (double) ViewModel.InterpreterDistance.Value);
				}
			});
		}

		private void ExpenseItemViewOnClick(object sender, EventArgs e)
        {
	        if (IsDeactivated)
	        {
		        return;
	        }

            // Only ExpenseItemView senders are handled, and the row's ExpenseId goes along as
            // ExpenseIdParam.
            if (sender is ExpenseItemView expenseItemView)
			{
				OpenScreen<ExpenseScreen>(intent =>
				{
					intent.PutExtra("AppointmentIdParam", ViewModel.AppointmentId);
					intent.PutExtra("ExpenseIdParam", expenseItemView.ExpenseId);
					intent.PutExtra("CanEditExpensesParam", ViewModel.CanEditExpenses);
					intent.PutExtra("DistanceRuleConfiguredParam", ViewModel.DistanceRuleConfigured);
					if (ViewModel.InterpreterDistance.HasValue)
					{
						intent.PutExtra("InterpreterDistanceParam", (double) ViewModel.InterpreterDistance.Value);
					}
				});
			}
		}

		#endregion
	}

	/// <summary>
	/// One expense row. It inflates itemview_expense into itself when built, and Update copies an
	/// ExpenseModel into its views and remembers the expense id for the screen's click handler.
	/// </summary>
	public class ExpenseItemView : RelativeLayout
	{
		/// <summary>
		/// Set only by Update, so it is 0 until the row has been bound to a model.
		/// </summary>
		public int ExpenseId { get; private set; }
        
		private AppCompatImageView _ivPhoto;
		private AppCompatTextView _tvDate;
		private AppCompatTextView _tvInfo;
		private AppCompatTextView _tvAmount;
		private AppCompatImageView _ivUserPicture;

		public ExpenseItemView(Context context) : base(context)
		{
			Initialize(context);
		}

		public ExpenseItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize(context);
		}

		public ExpenseItemView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
			Initialize(context);
		}

		/// <summary>
		/// Constructor the Xamarin runtime uses to wrap an existing Java view; it takes the context
		/// from the view's own Context property.
		/// </summary>
		protected ExpenseItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize(Context);
		}
        
		private void Initialize(Context context)
		{
			// With a null context no layout is inflated and all the view fields stay null.
			if (context != null)
			{
				Inflate(context, Resource.Layout.itemview_expense, this);

				_ivPhoto = FindViewById<AppCompatImageView>(Resource.Id.ivPhoto);
				_tvDate = FindViewById<AppCompatTextView>(Resource.Id.tvDate);
				_tvInfo = FindViewById<AppCompatTextView>(Resource.Id.tvInfo);
				_tvAmount = FindViewById<AppCompatTextView>(Resource.Id.tvAmount);
				_ivUserPicture = FindViewById<AppCompatImageView>(Resource.Id.ivUserPicture);
			}
		}

		public void Update(ExpenseModel model)
		{
			ExpenseId = model.Id;

			_tvDate.Text = model.CreatedDateFormatted;
			_tvInfo.Text = model.TitleFormatted;
			_tvAmount.Text = model.AmountFormatted;

			// The creator picture is requested at size 64; a null or empty URL falls back to the
			// profileavatar drawable.
			var userPictureUrl = model.CreatedByUserImageUrl(64)?.ToString();
			if (!string.IsNullOrEmpty(userPictureUrl))
			{
				_ivUserPicture.LoadFromUrl(userPictureUrl, true);
			}
			else
			{
				_ivUserPicture.SetImageResource(Resource.Drawable.profileavatar);
			}

			// The receipt thumbnail is requested at size 64 as well; without a URL the icon_money
			// drawable is shown instead.
			var imageUrl = model.ReceiptImageUrl(64)?.ToString();
			if (!string.IsNullOrEmpty(imageUrl))
			{
				_ivPhoto.LoadFromUrl(imageUrl, false);
			}
			else
			{
				_ivPhoto.SetImageResource(Resource.Drawable.icon_money);
			}
		}
    }
}
