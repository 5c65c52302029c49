/*
 * Builds type-qualified method names for logs from the caller object's runtime type.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace TORRINOR.Mobile.Infrastructure.Common.Helpers
{
    public static class RuntimeInfoHelper
    {
        /// <summary>
        /// Uses the runtime type, so an inherited method called on a derived instance is reported
        /// under the derived type's name.
        /// </summary>
        public static string MethodFullName<TInstance, TResult>(TInstance caller,
            Expression<Func<TInstance, TResult>> methodExpression)
        {
            return caller.GetType().FullName + "." + ((MethodCallExpression)methodExpression.Body).Method.Name;
        }

        /// <summary>
        /// The compiler fills callerName with the calling member's name; a call from Save on
        /// MyApp.Order gives MyApp.Order.Save.
        /// </summary>
        public static string CallerMethodFullName(object caller,
            [CallerMemberName] string callerName = null)
        {
            return caller.GetType().FullName + "." + callerName;
        }
    }
}
