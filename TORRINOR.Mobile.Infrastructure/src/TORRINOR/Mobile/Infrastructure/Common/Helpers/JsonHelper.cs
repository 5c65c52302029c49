/*
 * Parses text into a JObject without throwing for malformed input.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TORRINOR.Mobile.Infrastructure.Common.Helpers
{
    public static class JsonHelper
    {
        public static bool TryParse(string json, out JObject jObject)
        {
            // Cheap pre-check: the text must start and end with matching braces or brackets, so
            // text with leading or trailing whitespace fails here.
            var jsonIsValid = (json.StartsWith("{") && json.EndsWith("}")) ||
                              (json.StartsWith("[") && json.EndsWith("]"));

            if (!jsonIsValid)
            {
                jObject = null;
                return false;
            }

            try
            {
                jObject = JObject.Parse(json);
                return true;
            }
            catch
            {
                jObject = null;
                return false;
            }
        }
    }
}
