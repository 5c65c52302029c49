// Stand-in for Microsoft.AppCenter analytics and crash reporting: an outside service that is not
// rebuilt. Starting it, setting the user and tracking errors do nothing.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services) { }
        public static void SetUserId(string userId) { }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics { }
}

namespace Microsoft.AppCenter.Crashes
{
    public enum UserConfirmation { DontSend, Send, AlwaysSend }

    public class ErrorReport { }

    public class ErrorAttachmentLog
    {
        public static ErrorAttachmentLog AttachmentWithText(string text, string fileName) => new ErrorAttachmentLog();
    }

    public delegate IEnumerable<ErrorAttachmentLog> GetErrorAttachmentsCallback(ErrorReport report);

    public class Crashes
    {
        public static GetErrorAttachmentsCallback GetErrorAttachments { get; set; }
        public static bool NotifyUserConfirmation(UserConfirmation confirmation) => true;
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments) { }
    }
}
