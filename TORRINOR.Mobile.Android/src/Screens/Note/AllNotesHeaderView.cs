/*
 * Section header shown above a list: each constructor inflates all_notes_header_view into this
 * layout and keeps its text view, which SetData later fills.
 */
using System;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace TORRINOR.Mobile.Android.Screens.Note
{
    public class AllNotesHeaderView : RelativeLayout
    {
        private AppCompatTextView _tvText;

        public AllNotesHeaderView(Context context)
            : base(context)
        {
            Initialize(context);
        }

        public AllNotesHeaderView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize(context);
        }

        public AllNotesHeaderView(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
            Initialize(context);
        }

        protected AllNotesHeaderView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            // Handle-based construction has no context argument, so the view's own Context
            // property is used instead.
            Initialize(Context);
        }

        private void Initialize(Context context)
        {
            // With a null context nothing is inflated and _tvText stays null, so SetData may only
            // be called on a view built with a context.
            if (context != null)
            {
                Inflate(context, Resource.Layout.all_notes_header_view, this);

                _tvText = FindViewById<AppCompatTextView>(Resource.Id.tvSectionText);
            }
        }

        public void SetData(string text)
        {
            _tvText.Text = text;
        }
    }
}
