/*
 * Builds a vertical form from a list of custom field models, asking PrecallFieldViewFactory for
 * one view per model and adding each non-null result at full width. While the form is built, text
 * box and text area views get a shared marker tag, and their inner edit fields are numbered 0, 1,
 * 2… in form order. SetupTextFieldNextIdNavigation later reads those numbers to chain
 * NextFocusDownId from each text field to the following one, then clears the tags. A second call
 * finds no marked views and changes nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Java.Lang;
using TORRINOR.Mobile.UIController.Models.CustomFields.Base;
using Object = Java.Lang.Object;

namespace TORRINOR.Mobile.Android.CustomFields
{
    public class PrecallCustomFieldsView : LinearLayoutCompat
    {
        /// <summary>
        /// The same static instance is assigned as the outer marker and later compared with != in
        /// SetupTextFieldNextIdNavigation, so a different string object with equal text would not
        /// match.
        /// </summary>
        static readonly Java.Lang.String TextFieldTag = new Java.Lang.String("NorlaroCustomTextField");

        /// <summary>
        /// Rebuilt from a Java handle without models or a context, so only orientation and layout
        /// parameters are applied.
        /// </summary>
        protected PrecallCustomFieldsView(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public PrecallCustomFieldsView(Context context, IList<CustomFieldModelBase> customFields)
            : base(context)
        {
            this.CustomFields = customFields;
            Initialize(context);
        }

        /// <summary>
        /// CustomFields is still null here, so the check in Initialize skips building any field
        /// views.
        /// </summary>
        public PrecallCustomFieldsView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize(context);
        }

        public IList<CustomFieldModelBase> CustomFields { get; private set; }

        private void Initialize(Context context = null)
        {
            this.Orientation = global::Android.Widget.Orientation.Vertical;
            LayoutParams layoutParams = new LayoutParams(
                ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.Left | GravityFlags.CenterVertical,
            };

            this.LayoutParameters = layoutParams;

            // Both a context and a model list are needed, and only the model-list constructor
            // supplies both.
            if (context != null && CustomFields != null)
            {
                var currentTextFieldCounter = 0;
                TextBoxFieldView previousTextBox = null;

                foreach (var customField in CustomFields)
                {
                    var customFieldView = PrecallFieldViewFactory.Create(customField, context);

                    if (customFieldView != null)
                    {
                        AddView(customFieldView, new LayoutParams(
                            ViewGroup.LayoutParams.MatchParent,
                            ViewGroup.LayoutParams.WrapContent));

                        // The counter and the previous text box are passed by ref so that
                        // numbering and the keyboard link carry across loop iterations.
                        PrepareTextFieldNextIdNavigation(customFieldView, ref currentTextFieldCounter, ref previousTextBox);
                    }
                }
            }
        }

        /// <summary>
        /// Leaves views that are neither text boxes nor text areas untouched, and they get no
        /// number. For a text field, it sets ImeAction.Next on the previous text box, which gives
        /// that keyboard a Next key. previousTextBox then becomes this view when it is a
        /// TextBoxFieldView, and null otherwise.
        /// </summary>
        private void PrepareTextFieldNextIdNavigation(View view, ref int currentTextFieldCounter, ref TextBoxFieldView previousTextBox)
        {
            if (view is TextBoxFieldView || view is TextAreaFieldView)
            {
                view.Tag = TextFieldTag;

                // The post-increment gives the first text field "0", the next "1", and so on; the
                // number is stored as a Java string tag.
                if (view is TextAreaFieldView textAreaView)
                    textAreaView.ContentFieldView.Tag = new Java.Lang.String($"{currentTextFieldCounter++}");
                else if (view is TextBoxFieldView textBoxView)
                    textBoxView.ContentFieldView.Tag = new Java.Lang.String($"{currentTextFieldCounter++}");

                if (previousTextBox != null)
                    previousTextBox.ContentFieldView.ImeOptions = global::Android.Views.InputMethods.ImeAction.Next;

                previousTextBox = view as TextBoxFieldView;
            }
        }

        /// <summary>
        /// Processes the marked children in descending number order, so each field can point
        /// NextFocusDownId at the id just generated for the field after it. Example: for fields
        /// numbered 0, 1 and 2, field 2 gets -1 and a new id A, field 1 gets A and id B, and field
        /// 0 gets B. The last field therefore has no explicit next target.
        /// </summary>
        public void SetupTextFieldNextIdNavigation()
        {
            var fieldViewsToProcess = Enumerable.Range(0, ChildCount)
                .Select(index =>
                {
                    var view = GetChildAt(index);
                    if (view.Tag != TextFieldTag)
                        return null;
                    return view as CustomFieldView;
                })
                .Where(view => view != null)
                .OrderByDescending(view => int.Parse((view as TextAreaFieldView)?.ContentFieldView?.Tag?.ToString()
                    ?? (view as TextBoxFieldView)?.ContentFieldView?.Tag?.ToString()));

            var nextViewId = -1;

            foreach (var fieldView in fieldViewsToProcess)
            {
                if (fieldView is TextAreaFieldView textAreaFieldView)
                {
                    textAreaFieldView.ContentFieldView.NextFocusDownId = nextViewId;
                    nextViewId = textAreaFieldView.ContentFieldView.Id = global::Android.Views.View.GenerateViewId();

                    // The tag is detached from the view before the Java string is disposed, so the
                    // view never keeps a disposed object.
                    var tag = textAreaFieldView.ContentFieldView.Tag;
                    textAreaFieldView.ContentFieldView.Tag = null;
                    tag?.Dispose();
                }
                else if (fieldView is TextBoxFieldView textBoxFieldView)
                {
                    textBoxFieldView.ContentFieldView.NextFocusDownId = nextViewId;
                    nextViewId = textBoxFieldView.ContentFieldView.Id = global::Android.Views.View.GenerateViewId();

                    var tag = textBoxFieldView.ContentFieldView.Tag;
                    textBoxFieldView.ContentFieldView.Tag = null;
                    tag?.Dispose();
                }

                // Clearing the outer marker makes later calls skip this view.
                fieldView.Tag = null;
            }
        }
    }
}
