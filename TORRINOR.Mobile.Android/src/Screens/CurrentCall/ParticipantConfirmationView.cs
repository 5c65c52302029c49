/*
 * Shows a card asking whether a waiting participant may join the call, with admit and remove
 * buttons. The layout is inflated once during construction. SetParticipant then stores the
 * participant's id and fills in the message text. Each button click is re-raised as AdmitAction or
 * RemoveAction carrying that stored id, so subscribers decide what admitting or removing means.
 */
using System;
using Android.Content;
using Android.Support.Design.Button;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using TORRINOR.Mobile.Domain.Models.CurrentCall;

namespace TORRINOR.Mobile.Android.Screens.CurrentCall
{
    public class ParticipantConfirmationView : CardView
    {
        private CardView _card;
        private AppCompatTextView _tvInformation;
        private MaterialButton _btnAdmit;
        private MaterialButton _btnRemove;
        public int ParticipantId { get; private set; }

        public event EventHandler<int> AdmitAction;
        public event EventHandler<int> RemoveAction;

        public ParticipantConfirmationView(Context context) : base(context)
        {
            Initialize(context);
        }

        public ParticipantConfirmationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        public ParticipantConfirmationView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context);
        }

        /// <summary>
        /// The runtime uses this constructor when wrapping an existing Java object; with no context
        /// argument, Initialize is given the view's own Context property.
        /// </summary>
        protected ParticipantConfirmationView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize(Context);
        }


        private void Initialize(Context context)
        {
            // Without a context nothing is inflated and every field stays null, so SetParticipant
            // would then throw.
            if (context == null)
                return;

            Inflate(context, Resource.Layout.participant_confirmation_view, this);

            _card = FindViewById<CardView>(Resource.Id.card);
            _tvInformation = FindViewById<AppCompatTextView>(Resource.Id.information);

            _btnAdmit = FindViewById<MaterialButton>(Resource.Id.admit);
            _btnAdmit.Click += BtnAdmitOnClick;

            _btnRemove = FindViewById<MaterialButton>(Resource.Id.remove);
            _btnRemove.Click += BtnRemoveOnClick;
        }

        public void SetParticipant(ThirdPartyParticipant participant)
        {
            ParticipantId = participant.ParticipantId;
            _tvInformation.Text = $"{participant.Name} would like to join.";
        }

        private void BtnRemoveOnClick(object sender, EventArgs e)
        {
            // The sender passed on is the clicked button, not this view. Until SetParticipant
            // runs, the id reported is the default 0.
            RemoveAction?.Invoke(sender, ParticipantId);
        }

        private void BtnAdmitOnClick(object sender, EventArgs e)
        {
            AdmitAction?.Invoke(sender, ParticipantId);
        }
    }
}
