/*
 * Contract for analytics: set or clear the user by email, and report exceptions with optional
 * string properties that default to null.
 */
using System;
using System.Collections.Generic;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface IAnalyticsService
    {
        void UpdateUser(string email);
        void ClearUser();

        void TrackError(Exception e, IDictionary<string, string> properties = null);
    }
}
