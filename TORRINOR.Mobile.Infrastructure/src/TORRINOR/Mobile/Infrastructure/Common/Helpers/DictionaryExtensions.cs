/*
 * Formats a dictionary for logs in enumeration order; for example, keys a and b with values 1 and
 * 2 become {a=1,b=2}.
 */
using System.Collections.Generic;
using System.Linq;

namespace TORRINOR.Mobile.Infrastructure.Common.Helpers
{
    public static class DictionaryExtensions
    {
        public static string ToDebugString<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)
        {
            return "{" + string.Join(",", dictionary.Select(kv => kv.Key + "=" + kv.Value).ToArray()) + "}";
        }
    }
}
