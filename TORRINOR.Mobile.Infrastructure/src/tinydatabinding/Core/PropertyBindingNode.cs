/*
 * Binding node for a property. As a leaf it assigns incoming values to that property on its parent
 * node's Target through a compiled setter, and when it has children it hands the value to the base
 * class instead. The setter delegate is built on the first leaf write and cached for later writes.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using tinydatabinding.Core.Base;
using tinydatabinding.Helpers;

namespace tinydatabinding.Core
{
    /// <summary>
    /// Property path node.
    /// </summary>
    public class PropertyBindingNode : MemberBindingNodeBase
    {
        /// <summary>
        /// Property info.
        /// </summary>
        private readonly PropertyInfo _propertyInfo;

        private Delegate _setterDelegate;
        /// <summary>
        /// The lambda's parameter is typed as Parent.Target's runtime type when it is first built,
        /// and later targets must convert to that type.
        /// </summary>
        private Delegate SetterDelegate
        {
            get
            {
                if (_setterDelegate == null)
                {
                    var parameter = Expression.Parameter(Parent.Target.GetType());
                    var value = Expression.Parameter(_propertyInfo.PropertyType, GetMemberName());

                    var property = Expression.Property(parameter, GetMemberName());

                    // Expression.Assign needs a writable property, so a getter-only property
                    // throws here on the first leaf write.
                    var lambda = Expression.Lambda(Expression.Assign(property, value), parameter, value);

                    _setterDelegate = lambda.Compile();
                }
                return _setterDelegate;
            }
        }

        public PropertyBindingNode(PropertyInfo propertyInfo)
        {
            if (propertyInfo == null)
            {
                throw new ArgumentException(nameof(propertyInfo));
            }

            _propertyInfo = propertyInfo;
        }

        public override string GetMemberName()
        {
            return _propertyInfo.Name;
        }

        public override void SetValue(object value)
        {
            DebugHelper.CountCall(this, "PropertyBindingNode.SetValue");

            // A property with children is an intermediate step of a path, so the value is passed
            // to them instead of being assigned.
            if (Children != null)
            {
                base.SetValue(value);
            }
            else
            {
                // Argument types are checked at invocation, so a value that does not fit the
                // property type throws instead of being converted.
                SetterDelegate.DynamicInvoke(Parent.Target, value);
            }
        }
    }
}
