/*
 * The hub of one binding. It reads the targets of its source child nodes, computes a value through
 * the value provider, optionally converts it, and pushes it to every destination child node. Init
 * runs that transfer once at once, and OnValueChanged overrides the base hook so each later
 * trigger repeats it. Destroy tears down the destination nodes and drops the provider and
 * converter before the base class cleans up.
 */
using System.Collections.Generic;
using System.Linq;
using tinydatabinding.Core.Base;
using tinydatabinding.Helpers;
using tinydatabinding.Interfaces;

namespace tinydatabinding.Core
{
    internal class CentralBindingNode : BindingNodeBase
    {
        /// <summary>
        /// Destination binding nodes.
        /// </summary>
        public IList<BindingNodeBase> DstChildren { get; set; }

        public IBindingValueProvider BindingValueProvider { get; set; }

        public IValueConverter ValueConverter { get; set; }

        public override void Init()
        {
            DebugHelper.CountCall(this, "CentralBindingNode.Init");
            OnValueChanged();
        }

        public override void Destroy()
        {
            DebugHelper.CountCall(this, "CentralBindingNode.Destroy");

            if (DstChildren != null)
            {
                foreach (var bindingNode in DstChildren)
                {
                    bindingNode.Destroy();
                }
                // Clears the list before it is dropped, so any other holder of the same list also
                // sees it empty.
                DstChildren.Clear();
            }
            DstChildren = null;
            BindingValueProvider = null;
            ValueConverter = null;

            base.Destroy();
        }

        public override void SetValue(object value)
        {
            DebugHelper.CountCall(this, "CentralBindingNode.SetValue");

            if (DstChildren != null)
            {
                // Converts once, and the same converted value goes to every destination node.
                if (ValueConverter != null)
                {
                    value = ValueConverter.Convert(value);
                }

                foreach (var bindingNode in DstChildren)
                {
                    bindingNode.SetValue(value);
                }
            }
        }

        protected override void OnValueChanged()
        {
            DebugHelper.CountCall(this, "CentralBindingNode.OnValueChanged");

            // The provider receives the children's Target objects in Children order, so that order
            // must match what the provider expects.
            var values = Children.Select(x => x.Target).ToArray();
            var value = BindingValueProvider.CalculateValue(values);
            SetValue(value);
        }
    }
}
