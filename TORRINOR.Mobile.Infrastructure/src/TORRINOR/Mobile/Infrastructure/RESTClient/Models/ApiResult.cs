/*
 * Outcome of an API call: the HTTP status plus errors keyed by name, with a generic subclass that
 * also carries the response data.
 */
using System.Net;
using System.Collections.Generic;

namespace TORRINOR.Mobile.Infrastructure.RESTClient.Models
{
    public class ApiResult
    {
        public const string GlobalErrorKey = "Global";
        public const string ConnectionErrorKey = "Connection";
        public HttpStatusCode HttpStatusCode { get; }
        public Dictionary<string, List<string>> Errors { get; }

        public ApiResult(HttpStatusCode httpStatusCode, Dictionary<string, List<string>> errors)
        {
            HttpStatusCode = httpStatusCode;
            // A null map becomes an empty one, so Errors is never null and IsValid then returns
            // true.
            Errors = errors ?? new Dictionary<string, List<string>>();
        }

        public bool IsValid()
        {
            // Validity depends on the errors alone; a 500 status with no errors still counts as
            // valid.
            return Errors.Count == 0;
        }
    }

    public sealed class ApiResult<T> : ApiResult
    {
        public T Data { get; }

        public ApiResult(HttpStatusCode httpStatusCode, Dictionary<string, List<string>> errors = null, T data = default) : base(httpStatusCode, errors)
        {
            Data = data;
        }
    }
}
