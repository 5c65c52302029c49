using System;
using System.Linq.Expressions;
using System.Reflection;

namespace TORRINOR.Mobile.Infrastructure.Common.Helpers.Reflection
{
    /// <summary>
    /// Pulls MethodInfo, PropertyInfo or FieldInfo out of lambda expressions, so members are named
    /// in code instead of strings. The method variants cast the lambda body to a method call, and
    /// the property and field variants cast it to a member access; any other body throws
    /// InvalidCastException. The name helpers call these variants and return Name.
    /// </summary>
    public static class ReflectionHelper
    {
        /// <summary>
        /// Fits static or captured calls; for example, () =&gt; Math.Max(1, 2) yields Math.Max. The
        /// lambda is only inspected, never run, so its arguments are not evaluated.
        /// </summary>
        public static MethodInfo MethodOf<TResult>(Expression<Func<TResult>> methodExpression)
        {
            return ((MethodCallExpression)methodExpression.Body).Method;
        }

        public static MethodInfo MethodOf(Expression<Action> methodExpression)
        {
            return ((MethodCallExpression)methodExpression.Body).Method;
        }

        /// <summary>
        /// The instance is a lambda parameter, as in (List&lt;int&gt; l) =&gt; l.Contains(0), so no
        /// real instance is needed.
        /// </summary>
        public static MethodInfo MethodOf<TInstance, TResult>(Expression<Func<TInstance, TResult>> methodExpression)
        {
            return ((MethodCallExpression)methodExpression.Body).Method;
        }

        public static MethodInfo MethodOf<TInstance>(Expression<Action<TInstance>> methodExpression)
        {
            return ((MethodCallExpression)methodExpression.Body).Method;
        }



        public static string MethodName<TInstance, TResult>(Expression<Func<TInstance, TResult>> methodGetterExpression)
        {
            return MethodOf(methodGetterExpression).Name;
        }



        public static PropertyInfo PropertyOf<TProperty>(Expression<Func<TProperty>> propertyGetExpression)
        {
            // Returns null when the accessed member is a field rather than a property.
            return ((MemberExpression) propertyGetExpression.Body).Member as PropertyInfo;
        }

        public static string PropertyName<TProperty>(Expression<Func<TProperty>> propertyGetExpression)
        {
            return PropertyOf(propertyGetExpression).Name;
        }

        public static PropertyInfo PropertyOf<TInstance, TProperty>(
            Expression<Func<TInstance, TProperty>> propertyGetExpression)
        {
            // If the lambda converts its result, for example by boxing to object, the body is a
            // conversion node and this cast throws.
            return ((MemberExpression)propertyGetExpression.Body).Member as PropertyInfo;
        }

        public static string PropertyName<TInstance, TProperty>(
            Expression<Func<TInstance, TProperty>> propertyGetExpression)
        {
            return PropertyOf(propertyGetExpression).Name;
        }



        /// <summary>
        /// Returns null when the accessed member is a property rather than a field.
        /// </summary>
        public static FieldInfo FieldOf<TProperty>(Expression<Func<TProperty>> fieldAccessExpression)
        {
            return ((MemberExpression)fieldAccessExpression.Body).Member as FieldInfo;
        }

    }
}
