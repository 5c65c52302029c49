/*
 * Row view for one appointment in the notes list: it shows the appointment id, company, date and a
 * status stripe, and lists the appointment's notes as stacked NoteView children. SetData refills
 * every field from the model on each call, so a recycled view shows only the new item. Reply and
 * id taps are re-raised as events whose sender is this view, letting a listener read
 * AppointmentId.
 */
using System;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using TORRINOR.Mobile.Android.Adapters;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.UIController.Models.CallerApp.Appointment;
using TORRINOR.Mobile.UIController.Models.Note;
using TORRINOR.Mobile.UIController.Theming;

namespace TORRINOR.Mobile.Android.Screens.Note
{
    public class AllNotesItemView : LinearLayoutCompat
    {
        private View _vRoot;
        private View _lytStatus;
        private AppCompatTextView _tvAppointmentId;
        private AppCompatTextView _tvCompanyName;
        private AppCompatTextView _tvAppointmentDate;
        private LinearLayoutCompat _vNotes;
        private AppCompatButton _btnReply;

        public event EventHandler ReplyButtonClicked;
        public event EventHandler AppointmentIdClicked;

        /// <summary>
        /// Kept from the last SetData so event handlers can tell which appointment a tap belongs
        /// to.
        /// </summary>
        public int AppointmentId { get; private set; }

        public AllNotesItemView(Context context)
            : base(context)
        {
            Initialize(context);
        }

        public AllNotesItemView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize(context);
        }

        public AllNotesItemView(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
            Initialize(context);
        }

        protected AllNotesItemView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize(Context);
        }

        private void Initialize(Context context)
        {
            if (context != null)
            {
                Inflate(context, Resource.Layout.all_notes_item_view, this);

                _vRoot = FindViewById<View>(Resource.Id.vRoot);
                _lytStatus = FindViewById<View>(Resource.Id.lytStatus);
                _tvAppointmentId = FindViewById<AppCompatTextView>(Resource.Id.tvAppointmentId);
                // Click handlers are attached once here, when the layout is inflated, rather than
                // in SetData, so rebinding a recycled view does not stack subscriptions.
                _tvAppointmentId.Click += TvAppointmentIdOnClick;

                _tvCompanyName = FindViewById<AppCompatTextView>(Resource.Id.tvCompanyName);
                _tvAppointmentDate = FindViewById<AppCompatTextView>(Resource.Id.tvAppointmentDate);
                _vNotes = FindViewById<LinearLayoutCompat>(Resource.Id.vNotes);
                _btnReply = FindViewById<AppCompatButton>(Resource.Id.btnReply);
                _btnReply.Click += BtnReplyOnClick;
            }
        }

        public void SetData(AllNotesItemModel model)
        {
            AppointmentId = model.AppointmentId;
            _tvCompanyName.Text = model.CompanyName;
            var spannable = new SpannableString(model.AppointmentIdFormated);
            // One UnderlineSpan covering the whole formatted id, from index 0 to its length,
            // underlines the tappable text.
            spannable.SetSpan(new UnderlineSpan(), 0, spannable.Length(), 0);
            _tvAppointmentId.TextFormatted = spannable;
            _tvAppointmentDate.Text = model.AppointmentDateFormated;
            // The theme's colour for the appointment state is used when it returns a value; a null
            // result falls back to the branding primary colour.
            _lytStatus.SetBackgroundColor(ThemeHelper.Theme.GetAppointmentStateColor(model.AppointmentState) is var bLColor && bLColor.HasValue ?
                                              bLColor.Value.ToAndroidColor() :
                                              Branding.PrimaryColor);

            UpdateNotesForView(_vNotes, model.Notes);
        }

        private void UpdateNotesForView(LinearLayoutCompat view, System.Collections.Generic.IList<NoteItemModel> notes)
        {
            // Old note views are removed first because this row may be recycled and still hold the
            // previous appointment's notes; an empty list leaves the container empty.
            view.RemoveAllViews();

            foreach (var item in notes)
            {
                var noteView = new NoteView(Context);
                noteView.SetData(item);

                // Each note fills the container's width and takes only the height its content
                // needs.
                view.AddView(noteView,
                             new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
            }
        }

        private void BtnReplyOnClick(object sender, EventArgs e)
        {
            // Raised with this view as sender and empty args; nothing happens when no handler is
            // attached.
            ReplyButtonClicked?.Invoke(this, EventArgs.Empty);
        }

        private void TvAppointmentIdOnClick(object sender, EventArgs e)
        {
            AppointmentIdClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
