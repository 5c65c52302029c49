/*
 * Builds Android views for form custom fields from their models and keeps each model in step with
 * what the user enters. PrecallFieldViewFactory.Create picks a concrete view by the model's
 * FieldType. Every concrete view derives from CustomFieldView, which inflates a shared labelled
 * frame, by way of CustomFieldView<TView, TModel>, which asks the subclass for its input widget
 * and adds it to the frame's container. Each subclass fills its widget from the model's current
 * value and then subscribes to change events that write back through the model's Value property or
 * its selection setters. Construction order matters: the label and container exist before the
 * input widget is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.UIController.Models.CustomFields;
using TORRINOR.Mobile.UIController.Models.CustomFields.Base;
using TORRINOR.Mobile.Domain.Models.Forms;

namespace TORRINOR.Mobile.Android.CustomFields
{
    public static class PrecallFieldViewFactory
    {
        /// <summary>
        /// Returns null for a null model and for DatePicker or any unhandled type, so callers must
        /// check the result. Each case casts to the concrete model class, which relies on FieldType
        /// matching that class; a mismatch throws InvalidCastException.
        /// </summary>
        public static CustomFieldView Create(CustomFieldModelBase model, Context context)
        {
            if (model == null) return null;

            switch (model.FieldType)
            {
                case FieldTypeEnum.TextBox:
                    return CreateTextBoxFieldView((TextBoxFieldModel)model, context);
                case FieldTypeEnum.TextArea:
                    return CreateTextAreaFieldView((TextAreaFieldModel)model, context);
                case FieldTypeEnum.CheckBox:
                    return CreateCheckBoxFieldView((CheckBoxFieldModel)model, context);
                case FieldTypeEnum.Radio:
                    return CreateRadioGroupFieldView((RadioGroupFieldModel)model, context);
                case FieldTypeEnum.SelectList:
                    return CreateSelectListFieldView((SelectListFieldModel)model, context);
                case FieldTypeEnum.SelectListMultiple:
                    return CreateSelectMultipeListFieldView((SelectListMultipleFieldModel)model, context);
                case FieldTypeEnum.DatePicker:
                default:
                    return null;
            }
        }

        public static TextBoxFieldView CreateTextBoxFieldView(TextBoxFieldModel model, Context context)
        {
            var textBox = new TextBoxFieldView(context, model);
            return textBox;
        }

        public static TextAreaFieldView CreateTextAreaFieldView(TextAreaFieldModel model, Context context)
        {
            var textArear = new TextAreaFieldView(context, model);
            return textArear;
        }

        public static CheckBoxFieldView CreateCheckBoxFieldView(CheckBoxFieldModel model, Context context)
        {
            var checkBox = new CheckBoxFieldView(context, model);
            return checkBox;
        }

        public static RadioGroupFieldView CreateRadioGroupFieldView(RadioGroupFieldModel model, Context context)
        {
            var radioGroup = new RadioGroupFieldView(context, model);
            return radioGroup;
        }

        public static SelectListFieldView CreateSelectListFieldView(
            SelectListFieldModel model,
            Context context)
        {
            var selectList = new SelectListFieldView(context, model);
            return selectList;
        }

        public static SelectListMultipleFieldView CreateSelectMultipeListFieldView(
            SelectListMultipleFieldModel model,
            Context context)
        {
            var checkedSelectList = new SelectListMultipleFieldView(context, model);
            return checkedSelectList;
        }
    }

    /// <summary>
    /// Shared frame for the field views: inflates v_form_field into itself, shows the label (with a
    /// red asterisk when the field is required) and exposes the inner layout_container, where
    /// subclasses put their input.
    /// </summary>
    public abstract class CustomFieldView : global::Android.Support.V7.Widget.LinearLayoutCompat
    {
        private global::Android.Support.V7.Widget.AppCompatTextView _lblName;

        protected global::Android.Support.V7.Widget.LinearLayoutCompat ContainerLayout { get; private set; }
        protected const float InputTextSize = 16F;
        public CustomFieldModelBase BaseModel { get; private set; }

        /// <summary>
        /// Used when the runtime wraps an existing Java object; Initialize(null) does nothing, so
        /// no layout is inflated and ContainerLayout stays null.
        /// </summary>
        protected CustomFieldView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
            Initialize(null);
        }

        /// <summary>
        /// BaseModel must be assigned before Initialize runs, because the label text is read from
        /// it there.
        /// </summary>
        public CustomFieldView(Context context, CustomFieldModelBase model) : base(context)
        {
            BaseModel = model;
            Initialize(context);
        }

        /// <summary>
        /// Here BaseModel stays null, so the label is left as inflated; the container is still
        /// looked up.
        /// </summary>
        public CustomFieldView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        /// <summary>
        /// Helper for subclasses: left-aligned and vertically centred, with only a top margin of
        /// default_small_margin so each input sits just below the label.
        /// </summary>
        protected global::Android.Support.V7.Widget.LinearLayoutCompat.LayoutParams CreateLayoutParams(int width, int height)
        {
            var layoutParams = new global::Android.Support.V7.Widget.LinearLayoutCompat.LayoutParams(width, height)
            {
                Gravity = GravityFlags.Left | GravityFlags.CenterVertical
            };
            layoutParams.SetMargins(0, Resources.GetDimensionPixelSize(Resource.Dimension.default_small_margin), 0, 0);

            return layoutParams;
        }

        private void Initialize(Context context)
        {
            if (context != null)
            {
                Inflate(context, Resource.Layout.v_form_field, this);

                _lblName = FindViewById<global::Android.Support.V7.Widget.AppCompatTextView>(Resource.Id.lbl_name);
                if (BaseModel != null)
                {
                    if (!BaseModel.Required)
                    {
                        _lblName.Text = BaseModel.Label;
                    }
                    else
                    {
                        // A required field gets its label plus " *", with only the added part
                        // coloured. For the label "Name", start is 4 and end is 6, so the span
                        // covers " *"; ExclusiveExclusive keeps text later inserted at either edge
                        // out of the red span.
                        var builder = new SpannableStringBuilder();
                        builder.Append(BaseModel.Label);

                        var start = builder.Length();

                        builder.Append(" *");

                        var end = builder.Length();

                        builder.SetSpan(
                            new ForegroundColorSpan(new Color(ContextCompat.GetColor(Context, Resource.Color.red))), start,
                            end, SpanTypes.ExclusiveExclusive);
                        _lblName.SetText(builder, TextView.BufferType.Spannable);
                    }
                }
                // Looked up after inflation; subclasses add their input widget here, and it stays
                // null when no context was given.
                ContainerLayout = FindViewById<global::Android.Support.V7.Widget.LinearLayoutCompat>(Resource.Id.layout_container);
            }
        }
    }

    /// <summary>
    /// Adds the typed input widget. The base constructor runs first, so the frame, label and
    /// ContainerLayout already exist when this class's Initialize calls CreateContentFieldView; the
    /// shown derived constructors have empty bodies, so they set nothing that
    /// CreateContentFieldView could depend on.
    /// </summary>
    public abstract class CustomFieldView<TView, TModel> : CustomFieldView
        where TView : View where TModel : CustomFieldModelBase
    {
        protected abstract TView CreateContentFieldView(Context context);
        public TView ContentFieldView { get; private set; }
        /// <summary>
        /// Typed view of BaseModel; the cast holds for the model constructor, which only accepts a
        /// TModel.
        /// </summary>
        protected TModel Model => (TModel)BaseModel;

        protected CustomFieldView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
            Initialize(null);
        }

        public CustomFieldView(Context context, TModel model) : base(context, model)
        {
            Initialize(context);
        }

        public CustomFieldView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        /// <summary>
        /// Separate from the base class's private Initialize; both run, the base one first. A
        /// readonly model disables the widget, and a null widget from CreateContentFieldView is
        /// simply not added.
        /// </summary>
        private void Initialize(Context context)
        {
            if (context != null)
            {
                ContentFieldView = CreateContentFieldView(context);
                if (ContentFieldView != null)
                {
                    ContentFieldView.Enabled = !BaseModel.Readonly;
                    ContainerLayout?.AddView(ContentFieldView);
                }
            }
        }
    }

    /// <summary>
    /// Single-line text input whose Done key closes the on-screen keyboard.
    /// </summary>
    public class TextBoxFieldView :
        CustomFieldView<global::Android.Support.V7.Widget.AppCompatEditText, TextBoxFieldModel>,
        global::Android.Widget.TextView.IOnEditorActionListener
    {
        protected TextBoxFieldView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
        }

        public TextBoxFieldView(Context context, TextBoxFieldModel model) : base(context, model)
        {
        }

        public TextBoxFieldView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override global::Android.Support.V7.Widget.AppCompatEditText CreateContentFieldView(Context context)
        {
            // The layout's root must be an AppCompatEditText; inflating with a null root leaves
            // the view without a parent, so it can be added to the container afterwards.
            var textBox = Inflate(context, Resource.Layout.v_form_field_edittext, null) as
                global::Android.Support.V7.Widget.AppCompatEditText;
            // The initial text is set before TextChanged is subscribed, so filling the box does
            // not write back to the model and OnTextChanged never runs while ContentFieldView is
            // still unassigned.
            textBox.Text = Model.Value;
            textBox.SetMaxLines(1);
            textBox.ImeOptions = global::Android.Views.InputMethods.ImeAction.Done;
            textBox.SetOnEditorActionListener(this);
            textBox.TextChanged += OnTextChanged;
            return textBox;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Copies the whole current text on every change, so Model.Value mirrors the box after
            // each edit.
            Model.Value = ContentFieldView.Text;
        }

        /// <summary>
        /// On Done the keyboard is hidden and true consumes the action; any other action returns
        /// false, so the default handling still happens.
        /// </summary>
        public bool OnEditorAction(TextView v, [global::Android.Runtime.GeneratedEnum] global::Android.Views.InputMethods.ImeAction actionId, KeyEvent e)
        {
            if (actionId == global::Android.Views.InputMethods.ImeAction.Done)
            {
                var inputMethodMgr = v?.Context?.GetSystemService(Context.InputMethodService) as global::Android.Views.InputMethods.InputMethodManager;
                inputMethodMgr?.HideSoftInputFromWindow(v.WindowToken, 0);
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Multi-line variant of the text box, sharing its layout and its write-back of Model.Value.
    /// </summary>
    public class TextAreaFieldView :
        CustomFieldView<global::Android.Support.V7.Widget.AppCompatEditText, TextAreaFieldModel>
    {
        protected TextAreaFieldView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public TextAreaFieldView(Context context, TextAreaFieldModel model) : base(context, model)
        {
        }

        public TextAreaFieldView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override global::Android.Support.V7.Widget.AppCompatEditText CreateContentFieldView(Context context)
        {
            var textArea = Inflate(context, Resource.Layout.v_form_field_edittext, null) as
                global::Android.Support.V7.Widget.AppCompatEditText;
            textArea.Text = Model.Value;
            // Adds the multi-line flag to the inflated input type with a bitwise OR instead of
            // replacing it, so the layout's other input flags survive.
            textArea.InputType |= global::Android.Text.InputTypes.TextFlagMultiLine;
            textArea.TextChanged += OnTextChanged;
            return textArea;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            Model.Value = ContentFieldView.Text;
        }
    }

    /// <summary>
    /// Multiple-choice field; the model holds the collection of selected option ids.
    /// </summary>
    public class CheckBoxFieldView : CustomFieldView<CheckBoxGroup, CheckBoxFieldModel>
    {
        private IEnumerable<global::Android.Support.V7.Widget.AppCompatCheckBox> CheckBoxes { get; set; }

        protected CheckBoxFieldView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
        }

        public CheckBoxFieldView(Context context, CheckBoxFieldModel model) : base(context, model)
        {
        }

        public CheckBoxFieldView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override CheckBoxGroup CreateContentFieldView(Context context)
        {
            // Skips deleted options and orders the rest by Order. The query is deferred, so the
            // check boxes are only created when it is enumerated. A null Model.Value leaves every
            // box unchecked. The option id travels in Tag as a Java string so the change handler
            // can recover it.
            CheckBoxes = Model.Options
                .Where(o => !o.IsDeleted)
                .OrderBy(o => o.Order)
                .Select(option => new global::Android.Support.V7.Widget.AppCompatCheckBox(context)
                {
                    Text = option.Name,
                    TextSize = InputTextSize,
                    Checked = Model.Value?.Contains(option.Id) ?? false,
                    Enabled = !BaseModel.Readonly,
                    Tag = new Java.Lang.String($"{option.Id}")
                });

            var group = new CheckBoxGroup(context, CheckBoxes, OnCheckedChange)
            {
                LayoutParameters = CreateLayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            };

            return group;
        }

        private void OnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (sender is global::Android.Support.V7.Widget.AppCompatCheckBox checkBox)
            {
                // Parses the id back from Tag: an option with Id 7 was tagged "7", giving 7 here,
                // which is then added to or removed from the model's selection.
                var optionId = int.Parse(((Java.Lang.String)checkBox.Tag).ToString());

                if (e.IsChecked)
                {
                    Model.AddSelectedValue(optionId);
                }
                else
                {
                    Model.RemoveSelectedValue(optionId);
                }
            }
        }
    }

    /// <summary>
    /// Single-choice field built on RadioGroup; the model holds one selected option id or null.
    /// </summary>
    public class RadioGroupFieldView : CustomFieldView<RadioGroup, RadioGroupFieldModel>
    {
        private IEnumerable<global::Android.Support.V7.Widget.AppCompatRadioButton> Radios { get; set; }

        protected RadioGroupFieldView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
        }

        public RadioGroupFieldView(Context context, RadioGroupFieldModel model) : base(context, model)
        {
        }

        public RadioGroupFieldView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override RadioGroup CreateContentFieldView(Context context)
        {
            // Same filtering and ordering as the check boxes; the query is deferred and is
            // enumerated once by the loop below, which creates the buttons.
            Radios = Model.Options
                .Where(o => !o.IsDeleted)
                .OrderBy(o => o.Order)
                .Select(option => new global::Android.Support.V7.Widget.AppCompatRadioButton(context)
                {
                    Text = option.Name,
                    TextSize = InputTextSize,
                    Tag = new Java.Lang.String($"{option.Id}")
                });

            var radioGroup = new RadioGroup(context)
            {
                Orientation = Orientation.Vertical,
                LayoutParameters = CreateLayoutParams(ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.WrapContent)
            };

            // Each button gets its focus handler before being added to the group.
            foreach (var r in Radios)
            {
                r.FocusChange += OnFocusChange;
                radioGroup.AddView(r);
            }

            if (Model.Value != null)
            {
                // FindViewWithTag compares tags with equals, so a new Java string with the same
                // digits matches. Check takes the button's view id, which RadioGroup assigns to a
                // child added without one. This runs before CheckedChange is subscribed, so
                // restoring the stored value does not write back to the model.
                if (radioGroup.FindViewWithTag(new Java.Lang.String($"{Model.Value.Value}")) is global::Android.Support.V7.Widget.AppCompatRadioButton button)
                    radioGroup.Check(button.Id);
            }

            radioGroup.CheckedChange += OnCheckedChange;

            return radioGroup;
        }

        /// <summary>
        /// A radio's checked state follows its focus: gaining focus checks it and losing focus
        /// unchecks it.
        /// </summary>
        private void OnFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (sender is global::Android.Support.V7.Widget.AppCompatRadioButton radio)
            {
                radio.Checked = e.HasFocus;
            }
        }

        /// <summary>
        /// Maps the checked view id back to the option id stored in Tag. When the group is cleared
        /// CheckedId is -1, no button is found and the model is left unchanged.
        /// </summary>
        private void OnCheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            if (ContentFieldView.FindViewById<global::Android.Support.V7.Widget.AppCompatRadioButton>(e.CheckedId) is global::Android.Support.V7.Widget.AppCompatRadioButton button)
            {
                Model.SetSelectedValue(int.Parse(((Java.Lang.String)button.Tag).ToString()));
            }
        }
    }

    /// <summary>
    /// Single-choice dropdown whose first entry is a "select" placeholder meaning no value.
    /// </summary>
    public class SelectListFieldView :
        CustomFieldView<global::Android.Support.V7.Widget.AppCompatSpinner, SelectListFieldModel>
    {
        /// <summary>
        /// Indexes here match spinner positions one to one, including the placeholder at index 0.
        /// </summary>
        private IList<(string name, int optionId)> Options { get; set; }

        protected SelectListFieldView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
        }

        public SelectListFieldView(Context context, SelectListFieldModel model) : base(context, model)
        {
        }

        public SelectListFieldView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override global::Android.Support.V7.Widget.AppCompatSpinner CreateContentFieldView(Context context)
        {
            // Materialised with ToList so the placeholder can be inserted and entries read by
            // position.
            Options = Model.Options
                .Where(o => !o.IsDeleted)
                .OrderBy(o => o.Order)
                .Select(option =>
                (
                    name: option.Name,
                    optionId: option.Id
                )).ToList();

            // The placeholder at position 0 shifts every real option up by one; the item handler
            // treats position 0 as no selection and never stores this -1 id.
            Options.Insert(0, (Resources.GetString(Resource.String.select), -1));

            var adapter = new ArrayAdapter<string>(context, Resource.Layout.v_spinner_item, Options.Select(o => o.name).ToArray());

            var listOptions = new global::Android.Support.V7.Widget.AppCompatSpinner(context, 1)
            {
                LayoutParameters = CreateLayoutParams(ViewGroup.LayoutParams.WrapContent,
                    ViewGroup.LayoutParams.WrapContent),
                Adapter = adapter
            };

            // Example: Options [placeholder -1, A 5, B 9] and Value 9 select position 2; a value
            // not found in the list leaves the spinner at position 0.
            if (Model.Value != null)
            {
                for (var i = 0; i < Options.Count; i++)
                {
                    if (Options[i].optionId == Model.Value.Value)
                    {
                        listOptions.SetSelection(i);
                        break;
                    }
                }
            }

            // Position 0 clears the model; any other position maps through Options, so position 2
            // in the example above stores 9.
            listOptions.ItemSelected += (sender, e) =>
            {
                if (e.Position == 0)
                {
                    Model.SetSelectedValue(null);
                }
                else
                {
                    Model.SetSelectedValue(Options[e.Position].optionId);
                }
            };

            listOptions.NothingSelected += (sender, e) =>
            { Model.SetSelectedValue(null); };

            return listOptions;
        }
    }
}
