namespace TORRINOR.Mobile.Domain.Api.Models.Log
{
    /// <summary>
    /// The app's log sent for support; the server answers with the Id it stored it under.
    /// </summary>
    public class LogModel
    {
        public int? Id { get; set; }
        public string AppVersion { get; set; }
        public string AppInstanceId { get; set; }
        public string Message { get; set; }
    }
}
