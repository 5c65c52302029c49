/*
 * Converts values to and from strings for storage. Objects go through Json.NET, Guids use the
 * hyphenated D format, and the TimeSpan, Guid and enum readers return a caller-given default
 * instead of throwing when parsing fails.
 */
using System;
using Newtonsoft.Json;

namespace TORRINOR.Mobile.Infrastructure.DataAccess.Helpers
{
    public static class DataHelper
    {
        public static string Pack(Guid id)
        {
            // D format is 32 hex digits in hyphenated groups, 36 characters in all.
            return id.ToString("D");
        }

        /// <summary>
        /// This extension applies to any value, so a string is stored as a quoted JSON string.
        /// </summary>
        public static string Pack(this object o)
        {
            return JsonConvert.SerializeObject(o);
        }

        public static T Unpack<T>(this string value)
        {
            return JsonConvert.DeserializeObject<T>(value);
        }

        public static TimeSpan UnpackTimeSpan(string value, TimeSpan defaultValue = default(TimeSpan))
        {
            return TimeSpan.TryParse(value, out TimeSpan res) ? res : defaultValue;
        }

        public static Guid UnpackGuid(string value, Guid defaultValue = default(Guid))
        {
            return Guid.TryParse(value, out Guid res) ? res : defaultValue;
        }

        public static TEnum UnpackEnum<TEnum>(string value, TEnum defaultValue = default(TEnum)) where TEnum : struct
        {
            // Enum.TryParse here is case-sensitive and also accepts numeric text, so "7" parses
            // even when no member has the value 7.
            return Enum.TryParse(value, out TEnum res) ? res : defaultValue;
        }
    }
}
