/*
 * Prints a call's TimeSpan as hh:mm:ss; for example, 1 h 5 min 9 s gives "01:05:09". The day part
 * is not shown.
 */
using System;

namespace TORRINOR.Mobile.Domain.Models.Calls
{
    public class CallDuration
    {
        public TimeSpan Duration { get; }

        public CallDuration(TimeSpan duration)
        {
            Duration = duration;
        }

        public override string ToString()
        {
            return Duration.ToString(@"hh\:mm\:ss");
        }
    }
}
