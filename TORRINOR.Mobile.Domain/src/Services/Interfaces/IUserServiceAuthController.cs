/*
 * Contract that exposes only sign-in and sign-out events, and neither carries event data.
 */
using System;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface IUserServiceAuthController
    {
        event EventHandler UserSignIn;

        event EventHandler UserSignOut;
    }
}
