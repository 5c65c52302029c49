/*
 * Json.NET converter that reads TimeSpan values written as XML duration strings and never writes;
 * because CanWrite is false, serialization uses the default handling.
 */
using System;
using Newtonsoft.Json;
using System.Xml;

namespace TORRINOR.Mobile.Infrastructure.RESTClient.Converters
{
    public class XmlTimeSpanConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Matches only TimeSpan, not nullable TimeSpan.
            return objectType == typeof(TimeSpan);
        }

        public override bool CanRead => true;
        public override bool CanWrite => false;
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            if (objectType != typeof(TimeSpan))
            {
                throw new ArgumentException();
            }
            TimeSpan timeSpan;
            try
            {
                // Parses an ISO 8601 duration, so "PT1H30M" becomes 1:30:00; a null value or an
                // unparsable string ends in the catch and yields TimeSpan.Zero.
                timeSpan = XmlConvert.ToTimeSpan(reader.Value.ToString());
            }
            catch (Exception)
            {
                timeSpan = TimeSpan.Zero;
            }

            return timeSpan;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
