/*
 * Binding node for a field. As a leaf it writes incoming values into that field on its parent
 * node's Target through a compiled setter, and when it has children it hands the value to the base
 * class instead. The setter is built on first use and reused for every later write.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using tinydatabinding.Core.Base;
using tinydatabinding.Helpers;

namespace tinydatabinding.Core
{
    /// <summary>
    /// Field binding node.
    /// </summary>
    public class FieldBindingNode : MemberBindingNodeBase
    {
        private readonly FieldInfo _fieldInfo;

        private Delegate _setterDelegate;
        /// <summary>
        /// The lambda's first parameter is typed as Parent.Target's runtime type at first use, and
        /// later targets must convert to that type when DynamicInvoke passes them in.
        /// </summary>
        private Delegate SetterDelegate
        {
            get
            {
                if (_setterDelegate == null)
                {
                    var parameter = Expression.Parameter(Parent.Target.GetType());
                    var value = Expression.Parameter(_fieldInfo.FieldType, GetMemberName());

                    // Looks the field up by name on that runtime type, not through the stored
                    // FieldInfo.
                    var field = Expression.Field(parameter, GetMemberName());

                    var lambda = Expression.Lambda(Expression.Assign(field, value), parameter, value);

                    _setterDelegate = lambda.Compile();
                }
                return _setterDelegate;
            }
        }

        public FieldBindingNode(FieldInfo fieldInfo)
        {
            if (fieldInfo == null)
            {
                throw new ArgumentException(nameof(fieldInfo));
            }

            _fieldInfo = fieldInfo;
        }

        public override string GetMemberName()
        {
            return _fieldInfo.Name;
        }

        public override void SetValue(object value)
        {
            DebugHelper.CountCall(this, "FieldBindingNode.SetValue");

            // A field with children is an intermediate step of a path, so the value travels on to
            // them instead of being assigned here.
            if (Children != null)
            {
                base.SetValue(value);
            }
            else
            {
                // DynamicInvoke checks the argument types at run time, so a value that does not
                // fit the field type throws instead of being converted.
                SetterDelegate.DynamicInvoke(Parent.Target, value);
            }
        }
    }
}
