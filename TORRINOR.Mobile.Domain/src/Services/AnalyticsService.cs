/*
 * Reports errors to App Center and tags each report with the device and server it came from. The
 * constructor starts analytics and crash reporting, sends crash reports without asking the user,
 * and registers a callback that adds device info and recent log output to every crash report.
 * Handled errors sent through TrackError carry only the device info.
 */
using System;
using System.Collections.Generic;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace TORRINOR.Mobile.Domain.Services
{
    public class AnalyticsService: IAnalyticsService
    {
        private readonly IAppInfoService _appInfoService;
        public AnalyticsService(IAppInfoService appInfoService)
        {
            _appInfoService = appInfoService;
            
            // With no App Center ID configured, start-up is skipped and no attachment callback is
            // registered.
            if (ApplicationSettings.AppCenterID == null)
                return;
            AppCenter.Start(ApplicationSettings.AppCenterID, typeof(Analytics), typeof(Crashes));
            Crashes.NotifyUserConfirmation(UserConfirmation.AlwaysSend);
            Crashes.GetErrorAttachments = ErrorAttachments;
        }

        private const string FilenameFormat = "yyyy-dd-M-HH-mm";
        private const string ServerKey = "server";
        private const string DeviceIdKey = "deviceId";

        public void UpdateUser(string email)
        {
            AppCenter.SetUserId(email);
        }

        public void ClearUser()
        {
            AppCenter.SetUserId(null);
        }
        
        public void TrackError(Exception e, IDictionary<string, string> properties = null)
        {
            Crashes.TrackError(e, properties, InfoAttachement());
        }
        
        /// <summary>
        /// Builds info.txt from the persisted AppInfo, reading DeviceID and BaseUrl at the moment
        /// each report is made.
        /// </summary>
        private ErrorAttachmentLog InfoAttachement()
        {
            var info = $"deviceId: {_appInfoService.Instance.DeviceID}{Environment.NewLine}" +
                       $"server: {_appInfoService.Instance.BaseUrl}";
            return ErrorAttachmentLog.AttachmentWithText(info, "info.txt");
        }

        private IEnumerable<ErrorAttachmentLog> ErrorAttachments(ErrorReport report)
        {
            string logs = string.Empty;
            // If reading the logs throws, the error is logged and an empty log file is attached,
            // so the callback still returns both attachments.
            try
            {
                logs = LogHelper.GetLogMessages();
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }

            return new[]
            {
                InfoAttachement(),
                ErrorAttachmentLog.AttachmentWithText(logs, "log-" + DateTime.UtcNow.ToString(FilenameFormat) + ".txt")
            };
        }
    }
}
