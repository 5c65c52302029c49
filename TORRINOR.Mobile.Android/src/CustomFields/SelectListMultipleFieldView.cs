 /*
  * Shows a multi-select custom field as a MultiChoiceSpinner. Options not marked deleted are
  * sorted by Order and kept as (name, id) pairs. The spinner works only in positions within that
  * list. The model's selected ids are turned into positions for display, and positions are turned
  * back into ids whenever the selection changes.
  */
 using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using TORRINOR.Mobile.Android.Widgets;
using TORRINOR.Mobile.UIController.Models.CustomFields;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Util;

namespace TORRINOR.Mobile.Android.CustomFields
{
    public class SelectListMultipleFieldView : CustomFieldView<AppCompatSpinner, SelectListMultipleFieldModel>
    {
        /// <summary>
        /// An item's index in this list equals its spinner position. CreateContentFieldView fills
        /// it, and OnSelectedItemsChanged reads it.
        /// </summary>
        private IList<(string value, int optionsId)> Options { get; set; }

        protected SelectListMultipleFieldView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public SelectListMultipleFieldView(Context context, SelectListMultipleFieldModel model)
            : base(context, model)
        {
        }

        public SelectListMultipleFieldView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        protected override AppCompatSpinner CreateContentFieldView(Context context)
        {
            Options = Model.Options
                .Where(o => !o.IsDeleted)
                .OrderBy(o => o.Order)
                .Select(option => (option.Name, option.Id))
                .ToList();

            ISet<int> selectedItems = null;
            if (Model.Value != null)
            {
                // Example: sorted options with ids 7, 3 and 9, and a Value holding 9 and 7, give
                // positions {0, 2}. Selected ids that are missing from the non-deleted options are
                // dropped.
                selectedItems = new SortedSet<int>(
                    Options
                        .Select((option, index) => (option, index))
                        .Where(item => Model.Value.Contains(item.option.optionsId))
                        .Select(item => item.index));
            }

            var spinnerView = new MultiChoiceSpinner(context,
                Options.Select(o => o.value).ToList(),
                selectedItems,
                OnSelectedItemsChanged,
                Resources.GetString(Resource.String.Label_Empty))
            {
                LayoutParameters = CreateLayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
            };

            return spinnerView;
        }

        private void OnSelectedItemsChanged(ISet<int> selected)
        {
            // A null selection is passed to the model as null rather than as an empty list.
            Model.SetSelectedValues(selected?.Select(item => Options[item].optionsId).ToList());
        }
    }
}
