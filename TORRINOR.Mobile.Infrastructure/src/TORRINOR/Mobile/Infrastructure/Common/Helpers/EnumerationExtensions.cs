/*
 * Adds ForEach to any sequence, running the action on each item in enumeration order; an empty
 * sequence runs nothing.
 */
using System;
using System.Collections.Generic;

namespace TORRINOR.Mobile.Infrastructure.Common.Helpers
{
    public static class EnumerationExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            foreach (var item in enumerable)
            {
                action(item);
            }
        }
    }
}
