/*
 * Maps a link's path to a screen: appointment viewer paths open appointment info, call-log
 * dashboard paths open call logs, and anything else opens the main launcher. Each target is
 * started at once through the Transition's launcher.
 */
using System;
using Android.Net;
using Android.Views.Accessibility;
using Java.Util.Regex;

namespace TORRINOR.Mobile.Android.Platform
{
    public class UriNavigator
    {
        const int Appointment = 1;
        const int CallLogs = 2;

        Transition _transition;

        Pattern _appointmentPattern;
        Pattern _callLogsPattern;

        public UriNavigator(Transition transition)
        {
            _transition = transition ?? throw new ArgumentNullException(nameof(transition));

            // Matches() needs the whole path to match, so "/app/client/viewer/appointment/42"
            // matches but "/app/client/viewer/appointment/42/" falls to the default case.
            _appointmentPattern = Pattern.Compile("/app/(?:interpreter|client)/viewer/appointment/[0-9a-zA-Z]+");
            _callLogsPattern = Pattern.Compile("/app/(?:interpreter|client)/dashboard/call[-]logs");
        }

        public void Open(global::Android.Net.Uri uri)
        {
            var pathTarget = GetPathTarget(uri);

            switch (pathTarget)
            {
                case Appointment:
                    // The pattern accepts letters in the last segment, but only a whole integer
                    // opens the appointment; "abc12" goes to the main launcher.
                    if (int.TryParse(uri.LastPathSegment, out int id))
                        _transition.ToAppointmentInfo(id).Go();
                    else
                        _transition.ToMainLauncher().Go();
                    break;
                case CallLogs:
                    _transition.ToCallLogs().Go();
                    break;
                default:
                    _transition.ToMainLauncher().Go();
                    break;
            }
        }

        private int GetPathTarget(global::Android.Net.Uri uri)
        {
            if (_appointmentPattern.Matcher(uri.Path).Matches())
                return Appointment;
            if (_callLogsPattern.Matcher(uri.Path).Matches())
                return CallLogs;

            // -1 equals neither constant, so Open takes its default branch.
            return -1;
        }
    }
}
