/*
 * Interpreter home screen that shows an online or offline state and switches between them.
 * OnCreateView binds the views and wires the button, and GetViewModel takes the
 * InterpreterViewModel nested in InterpreterHomeViewModel. The status, detail text, icon and
 * background are redrawn on start and whenever IsOnline changes. A click asks the view model to
 * switch state and then calls ValidationHelper.CheckOrShowError.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Android.Screens.Fragments.Base;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models;
using TORRINOR.Mobile.UIController.Models.TranslatorApp;
using System;
using System.ComponentModel;

namespace TORRINOR.Mobile.Android.Screens.Interpreter.Fragments
{
    public class OnDemandFragment : BaseFragment<InterpreterViewModel>
    {
        private LinearLayout _lytRoot;
        private TextView _tvStatus;
        private TextView _tvInfo;
        private ImageView _ivOnOff;
        private FrameLayout _btnOnOff;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.view_interpreter_home, container, false);
            _lytRoot = view.FindViewById<LinearLayout>(Resource.Id.lyt_root);
            _tvStatus = view.FindViewById<TextView>(Resource.Id.tv_on_line);
            _tvInfo = view.FindViewById<TextView>(Resource.Id.tv_info);
            _ivOnOff = view.FindViewById<ImageView>(Resource.Id.iv_on_off);
            _btnOnOff = view.FindViewById<FrameLayout>(Resource.Id.btn_on_off);
            _btnOnOff.Click += OnButtonOnlineClick;

            return view;
        }

        /// <summary>
        /// Uses the InterpreterViewModel nested in the InterpreterHomeViewModel from Models, not a
        /// model of its own type.
        /// </summary>
        protected override InterpreterViewModel GetViewModel() => Models.GetOrCreate<InterpreterHomeViewModel>().InterpreterViewModel;

        public override void OnStart()
        {
            base.OnStart();

            UpdateUiState();
        }

        private void UpdateUiState()
        {
            // Nothing is drawn while IsDeactivated is set; the next OnStart or IsOnline change
            // redraws all four views from the current IsOnline value.
            if (IsDeactivated)
            {
                return;
            }

            _tvStatus.Text = GetString(ViewModel.IsOnline
                ? Resource.String.online
                : Resource.String.offline);
            _tvInfo.Text = GetString(ViewModel.IsOnline
                ? Resource.String.driving_status_online_detail
                : Resource.String.driving_status_offline_detail);
            _ivOnOff.SetImageResource(ViewModel.IsOnline
                ? Resource.Mipmap.ic_online
                : Resource.Mipmap.ic_offline);
            _lytRoot.SetBackgroundResource(ViewModel.IsOnline
                ? Resource.Color.background_online_status_lytRoot
                : Resource.Color.background_offline_status_lytRoot);
        }

        protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnModelPropertyChanged(sender, e);

            // Only IsOnline changes cause a redraw; every other change goes only to the base
            // handler.
            if (e.PropertyName == nameof(ViewModel.IsOnline))
            {
                UpdateUiState();
            }
        }

        private void OnButtonOnlineClick(object sender, EventArgs e)
        {
            // The state switch is requested first, and the validation check runs after it.
            ViewModel.SwitchOnlineState();

            ValidationHelper.CheckOrShowError();
        }
    }
}
