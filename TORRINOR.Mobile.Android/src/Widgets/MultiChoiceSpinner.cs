/*
 * Shows a spinner whose single visible row summarises a set of chosen indices into Items, and
 * opens a dialog of checkboxes instead of the usual drop-down. Initialize fills the items, the
 * selection, the callback and the title, using empty defaults. PerformClick builds the dialog from
 * the current set. Each checkbox toggle reaches OnClick, which edits SelectedItems in place,
 * rebuilds the one-row adapter and invokes the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Widget;

namespace TORRINOR.Mobile.Android.Widgets
{
    public class MultiChoiceSpinner : AppCompatSpinner, IDialogInterfaceOnMultiChoiceClickListener
    {
        protected MultiChoiceSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference,
            transfer)
        {
            // The JNI and XML constructors have no data, so the spinner starts with no items, an
            // empty selection and an empty title.
            Initialize(null, null, null,string.Empty);
        }

        public MultiChoiceSpinner(Context context, IList<string> items,
            ISet<int> selectedItems,
            Action<ISet<int>> onSelectedItemsChangedAction, string title = "")
            : base(context)
        {
            Initialize(items, selectedItems, onSelectedItemsChangedAction, title);
        }

        public MultiChoiceSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(null, null, null, string.Empty);
        }

        public string Title { get; set; }

        public IList<string> Items { get; private set; }

        public ISet<int> SelectedItems { get; private set; }

        private Action<ISet<int>> OnSelectedItemsChangedAction { get; set; }

        private void Initialize(IList<string> items,
            ISet<int> selectedItems,
            Action<ISet<int>> onSelectedItemsChangedAction, string title)
        {
            Items = items ?? new List<string>();
            SelectedItems = selectedItems ?? new SortedSet<int>();
            OnSelectedItemsChangedAction = onSelectedItemsChangedAction;
            Title = title ?? string.Empty;
            // The summary is built from the set argument, so a null argument shows the "all"
            // string.
            Adapter = GetTitledAdapter(Context, selectedItems);
        }

        public override bool PerformClick()
        {
            var builder = new AlertDialog.Builder(Context);
            builder.SetTitle(Title);
            
            // There is one flag per item, true where its index is in SelectedItems; for example,
            // items A, B, C with {2} give false, false, true.
            bool[] checkedItems = Items.Select((item, index) => SelectedItems.Contains(index)).ToArray();
            builder.SetMultiChoiceItems(Items.ToArray(), checkedItems, this);
            // OK only closes the dialog, because each toggle was already applied when its box was
            // clicked.
            builder.SetPositiveButton(global::Android.Resource.String.Ok, (sender, e) =>
            {
                if (sender is IDialogInterface dialog)
                    dialog.Cancel();
            });

            builder.Show();
            return true;
        }

        public void OnClick(IDialogInterface dialog, int which, bool isChecked)
        {
            var alreadySelected = SelectedItems.Contains(which);

            // The code acts only when the checkbox state differs from the set, so a repeated event
            // with the same state triggers no rebuild or callback.
            if (alreadySelected != isChecked)
            {
                if (alreadySelected && !isChecked)
                {
                    SelectedItems.Remove(which);
                }
                else if (!alreadySelected && isChecked)
                {
                    SelectedItems.Add(which);
                }

                Adapter = GetTitledAdapter(Context, SelectedItems);
                OnSelectedItemsChangedAction?.Invoke(SelectedItems);
            }
        }

        private ArrayAdapter<string> GetTitledAdapter(Context context, ISet<int> selected)
        {
            var titleText = string.Empty;
            // An empty selection reads as the "all" string rather than a blank row. Otherwise
            // names are joined in the set's own order, ascending for the default SortedSet; for
            // example, {0,2} over A, B, C shows "A, C".
            if (selected == null || selected.Count == 0)
            {
                titleText = Resources.GetString(Resource.String.all);
            }
            else
            {
                titleText = string.Join(", ", selected.Select(item => Items[item]));
            }
            return new ArrayAdapter<string>(context, global::Android.Resource.Layout.SimpleSpinnerDropDownItem,
                new[] { titleText });
        }
    }
}
