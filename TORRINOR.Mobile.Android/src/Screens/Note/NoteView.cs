/*
 * Compound view that shows one note: the author's picture and full name, the creation time and the
 * text, with a highlight for new notes. Each constructor inflates the note layout into this view
 * and caches its child views. SetData then fills them from a NoteItemModel.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.UIController.Models.Note;
using TORRINOR.Mobile.UIController.Theming;

namespace TORRINOR.Mobile.Android.Screens.Note
{
    public class NoteView : RelativeLayout
    {
        private RelativeLayout _vRoot;
        private AppCompatImageView _ivUserPicture;
        private AppCompatTextView _tvUserFullName;
        private AppCompatTextView _tvCreatedDate;
        private AppCompatTextView _tvNote;

        public NoteView(Context context) : base(context)
        {
            Initialize(context);
        }

        public NoteView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        public NoteView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context);
        }

        /// <summary>
        /// The JNI constructor gets no context argument, so it uses the view's own Context
        /// property.
        /// </summary>
        protected NoteView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize(Context);
        }

        private void Initialize(Context context)
        {
            // With a null context nothing is inflated and the fields stay null; SetData needs
            // them, so it needs a view built with a context.
            if (context != null)
            {
                Inflate(context, Resource.Layout.layout_appointment_note, this);
                _vRoot = FindViewById<RelativeLayout>(Resource.Id.v_root);
                _ivUserPicture = FindViewById<AppCompatImageView>(Resource.Id.iv_user_pic);
                _tvUserFullName = FindViewById<AppCompatTextView>(Resource.Id.tv_user_full_name);
                _tvCreatedDate = FindViewById<AppCompatTextView>(Resource.Id.tv_created_date);
                _tvNote = FindViewById<AppCompatTextView>(Resource.Id.tv_note);
            }
        }

        public void SetData(NoteItemModel model)
        {
            _tvUserFullName.Text = model.UserFullName;
            _tvCreatedDate.Text = model.CreatedTimeFormated;
            _tvNote.Text = model.Note;

            // The picture at UserPicturePath is applied to the image view through ImageHelper.
            ImageHelper.ApplyCircularBitmap(_ivUserPicture, model.UserPicturePath);

            // New notes use the theme's Selected color. Any other note gets white, so a view
            // filled again with an older note loses the highlight.
            if (model.IsNew)
            {
                _vRoot.SetBackgroundColor(ThemeHelper.Theme.Selected.ToAndroidColor());
            }
            else
            {
                _vRoot.SetBackgroundColor(Color.White);
            }
        }
    }
}
