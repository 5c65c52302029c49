/*
 * Object mapping helpers based on reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TORRINOR.Mobile.Infrastructure.Common.Helpers
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Null-propagating map: a null source returns null without calling func.
        /// </summary>
        public static TTo To<TFrom, TTo>(this TFrom from, Func<TFrom, TTo> func)
            where TFrom : class
            where TTo : class
        {
            if (from == null)
            {
                return null;
            }

            return func(from);
        }

        /// <summary>
        /// Sets each dictionary key as a public property of a new T. An unknown key makes
        /// GetProperty return null and throws, and a value of the wrong type makes SetValue throw.
        /// </summary>
        public static T ToObject<T>(this IDictionary<string, object> source)
            where T : class, new()
        {
            var someObject = new T();
            var someObjectType = someObject.GetType();

            foreach (var item in source)
            {
                someObjectType
                        .GetProperty(item.Key)
                        .SetValue(someObject, item.Value, null);
            }

            return someObject;
        }

        /// <summary>
        /// The default flags take only public instance properties declared on the runtime type
        /// itself, not inherited ones.
        /// </summary>
        public static IDictionary<string, object> AsDictionary(this object source, BindingFlags bindingAttr = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance)
        {
            return source.GetType().GetProperties(bindingAttr).ToDictionary
            (
                propInfo => propInfo.Name,
                propInfo => propInfo.GetValue(source, null)
            );
        }
    }
}
