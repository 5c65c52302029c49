/*
 * Contract around a single AppInfo instance: read it, list the server configs to work with, and
 * persist changes with Save.
 */
using TORRINOR.Mobile.Common.Constants;
using TORRINOR.Mobile.Domain.Models;
using System.Collections.Generic;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface IAppInfoService
    {
        AppInfo Instance { get; }

        IReadOnlyList<ServerConfig> GetServersToWorkWith();

        void Save();
    }
}
