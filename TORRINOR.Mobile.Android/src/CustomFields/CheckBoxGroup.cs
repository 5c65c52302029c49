/*
 * Lays out a vertical stack of checkboxes that fills the parent's width, with a 10dp margin on the
 * left, top and right and none at the bottom. It subscribes one shared checked-change handler to
 * each box it adds. All three constructors run the same layout setup, but only the one that
 * receives a checkbox collection adds children. Views inflated from XML or rebuilt from a Java
 * handle therefore start empty.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace TORRINOR.Mobile.Android.CustomFields
{
    public class CheckBoxGroup : LinearLayoutCompat
    {
        /// <summary>
        /// Used when the runtime re-creates the managed wrapper for an existing Java view; it only
        /// applies orientation and layout parameters.
        /// </summary>
        protected CheckBoxGroup(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public CheckBoxGroup(Context context, IEnumerable<AppCompatCheckBox> checkBoxes, EventHandler<CompoundButton.CheckedChangeEventArgs> eventHandler)
            : base(context)
        {
            Initialize(checkBoxes, eventHandler);
        }

        public CheckBoxGroup(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        private void Initialize(IEnumerable<AppCompatCheckBox> checkBoxes = null, EventHandler<CompoundButton.CheckedChangeEventArgs> eventHandler = null)
        {
            this.Orientation = global::Android.Widget.Orientation.Vertical;
            LayoutParams layoutParams = new LayoutParams(
                ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.Left | GravityFlags.CenterVertical
            };
            // Converts 10 density-independent pixels to device pixels for the current screen; on a
            // display with density 2.0 this gives 20, and the int cast truncates any fraction.
            var margin = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 10, this.Resources.DisplayMetrics);
            layoutParams.SetMargins(margin, margin, margin, 0);

            this.LayoutParameters = layoutParams;

            // With no collection, the group keeps its layout settings and no children.
            if (checkBoxes == null)
                return;

            foreach (var checkBox in checkBoxes)
            {
                // Null entries are skipped, so they neither get the handler nor take a slot in the
                // stack.
                if (checkBox == null)
                    continue;

                if (eventHandler != null)
                    checkBox.CheckedChange += eventHandler;

                AddView(checkBox);
            }
        }
    }
}
