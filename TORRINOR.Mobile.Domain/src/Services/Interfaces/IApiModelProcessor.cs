/*
 * Contract that processes an ApiResult into a bool result and exposes an Unauthorized event for
 * listeners.
 */
using TORRINOR.Mobile.Infrastructure.RESTClient.Models;
using System;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface IApiModelProcessor
    {
        event EventHandler Unauthorized;

        bool Process(ApiResult model);
    }
}
