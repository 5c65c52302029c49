/*
 * Overlay fragment with a begin-video button and a progress bar. The hosting screen subscribes to
 * BeginVideoClick and pushes progress in through SetProgress.
 */
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using TORRINOR.Mobile.Android.Screens.Fragments.Base;
using Android.Widget;
using Android.Graphics;
using Android.Util;
using System.Linq;
using static Android.Views.View;
using Android.Support.V4.App;

namespace TORRINOR.Mobile.Android.Screens.Interpreter.Fragments
{
    public class InterpreterWarningMessageFragment : Fragment
    {
        private Button _btnBeginVideo;
        private ProgressBar _pbProgress;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_interpreter_warning_message, container, false);
            _btnBeginVideo = view.FindViewById<Button>(Resource.Id.beginVideo_btn_beginVideo);
            _btnBeginVideo.Click += BtnBeginVideoOnClick;

            // Resolves the theme's selectableItemBackground attribute to a resource id, so the
            // button gets the theme's touch feedback background.
            var typedValue = new TypedValue();
            Context.Theme.ResolveAttribute(Resource.Attribute.selectableItemBackground, typedValue, true);
            _btnBeginVideo.SetBackgroundResource(typedValue.ResourceId);

            _pbProgress = view.FindViewById<ProgressBar>(Resource.Id.beginVideo_pb_progress);
            return view;
        }

        public override void OnDestroy()
        {
            // Detaches the click handler that OnCreateView attached.
            _btnBeginVideo.Click -= BtnBeginVideoOnClick;
            base.OnDestroy();
        }

        /// <summary>
        /// Progress is a fraction scaled to the bar's Max. For example, 0.25 with Max 100 gives 25,
        /// and the int cast truncates, so 0.999 gives 99. Calls made before OnCreateView are
        /// ignored because the bar is still null.
        /// </summary>
        public void SetProgress(double progress)
        {
            if (_pbProgress != null)
            {
                _pbProgress.Progress = (int) (progress * _pbProgress.Max);   
            }
        }

        private void BtnBeginVideoOnClick(object sender, EventArgs e)
        {
            BeginVideoClick();
        }

        /// <summary>
        /// Starts with an empty handler, so raising the event with no subscriber does not throw.
        /// </summary>
        public event Action BeginVideoClick = () => { };
    }
}
