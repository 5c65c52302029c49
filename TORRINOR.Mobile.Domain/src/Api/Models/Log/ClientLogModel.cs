namespace TORRINOR.Mobile.Domain.Api.Models.Log
{
    /// <summary>
    /// A client-side call error report.
    /// </summary>
    public class ClientLogModel
    {
        public int? CallId { get; set; }
        public int? Code { get; set; }
        public string Event { get; set; }
        public string UserAgent { get; set; }
        public string Message { get; set; }
    }
}
