/*
 * Loads or creates the single stored AppInfo row holding the device ID, server URL and app
 * version, and keeps it in Instance for the rest of the app. Construction runs Init, which inserts
 * a row on first launch, runs an upgrade step for older stored versions, and then stamps the
 * running version and build. GetServersToWorkWith and Save work on that same in-memory Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Common.Constants;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Account;
using TORRINOR.Mobile.Domain.Models.Common;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.Infrastructure.DataAccess.Helpers;
using TORRINOR.Mobile.Infrastructure.DataAccess.Sqlite.Interfaces;

namespace TORRINOR.Mobile.Domain.Services
{
    public class AppInfoService: IAppInfoService
    {
        private readonly IDbContext _dbContext;
        public AppInfo Instance { get; private set; }
        public AppInfoService(IDbContext dbContext)
        {
            _dbContext = dbContext;
            Init();
        }

        private void Init()
        {
            Instance = _dbContext.Db
                                 .Table<AppInfo>()
                                 .FirstOrDefault();

            LogHelper.Call( "AppInfoService", "Init", $"Instance={Instance}");
            
            // Only the first row is read. On first launch the new row gets a packed random GUID
            // and the default server URL, and its version already equals the running one before
            // the check below.
            _dbContext.RunDbOperation(() =>
            {
                if (Instance == null)
                {
                    Instance = new AppInfo();
                    Instance.DeviceID = DataHelper.Pack(Guid.NewGuid());
                    Instance.BaseUrl = ApplicationSettings.DefaultServerUrl;
                    Instance.AppVersion = global::Xamarin.Essentials.AppInfo.VersionString;
                    Instance.AppBuild = global::Xamarin.Essentials.AppInfo.BuildString;
                    _dbContext.Db.Insert(Instance);
                }

                var appVersion = new AppVersion(Instance.AppVersion);
                // The stored version is the previous install's, so 1.9.9 sorts below 1.9.10 and
                // the first user's OneSignalPlayerId is cleared. Overwriting the version
                // afterwards means the next start compares against the version now running.
                if (appVersion < new AppVersion(1, 9, 10))
                {
                    var user = _dbContext.RunDbOperation(() =>
                    {
                        return _dbContext.Db.Table<User>()
                                     .FirstOrDefault();
                    });
                    if (user != null)
                    {
                        user.OneSignalPlayerId = null;
                        _dbContext.Db.Update(user);
                    }
                }

                Instance.AppVersion = global::Xamarin.Essentials.AppInfo.VersionString;
                Instance.AppBuild = global::Xamarin.Essentials.AppInfo.BuildString;
                _dbContext.Db.Update(Instance);
            });
        }

        public IReadOnlyList<ServerConfig> GetServersToWorkWith()
        {
            // A BaseUrl that exactly equals a production URL returns the whole production list;
            // any other URL yields a one-item list built from BaseUrl.
            if (Settings.ProductionServers.Any(s => s.Url.Equals(Instance.BaseUrl)))
                return Settings.ProductionServers;

            var res = new List<ServerConfig>();
            res.Add(new ServerConfig(Instance.BaseUrl, Instance.BaseUrl));
            return res;
        }

        public void Save()
        {
            _dbContext.RunDbOperation(() =>
            {
                _dbContext.Db.Update(Instance);
            });
        }
    }
}
