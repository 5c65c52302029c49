/*
 * Keeps the device's push tokens and the OneSignal player ids derived from them in step, both on
 * the device and on the server. A token is first stored on the shared app info record and
 * persisted. Then the matching OneSignal app is asked to add the device: one app takes the
 * Android/VoIP token and the other takes the iOS user-notification token. The returned player id
 * is saved, and finally the server is sent both ids if they differ from those on the current user.
 * Registration must finish before the server update, because the update reads the ids that
 * registration saves.
 */
using System.Threading.Tasks;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Common.Enums;
using TORRINOR.Mobile.Domain.Api.Interfaces;
using TORRINOR.Mobile.Domain.Api.Models;
using TORRINOR.Mobile.Domain.Api.Models.OneSignal;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.Infrastructure.DataAccess.Sqlite.Interfaces;

namespace TORRINOR.Mobile.Domain.Services
{
  public class PushNotificationService : IPushNotificationService
  {
    private readonly IDbContext _dbContext;

    private readonly IApiModelProcessor _apiModelProcessor;
    private readonly IUserService _userService;
    private readonly IAppInfoService _appInfoService;

    private readonly IRestService _restService;

    public PushNotificationService(
      IDbContext dbContext,
      IApiModelProcessor apiModelProcessor,
      IUserService userService,
      IAppInfoService appInfoService,
      IRestService restService)
    {
      _dbContext = dbContext;
      _apiModelProcessor = apiModelProcessor;
      _userService = userService;
      _appInfoService = appInfoService;
      _restService = restService;
    }

    /// <summary>
    /// The &amp;&amp; short-circuits, so the server update is skipped when registration fails. The
    /// method also returns true when both steps have nothing to do, for example when there is no
    /// token or the user is not authenticated.
    /// </summary>
    public bool UpdateNotificationIdsForAndroidAndIOSVoipNotifications()
    {
      if (RegisterOneSignalDevice() && UpdateServerPlayerIdIfNeeded())
        return true;

      return false;
    }

    public async Task RegisterAndUpdateOneSignalPlayerIdForVoipNotifications(string key)
    {
      // The key is saved first because RegisterOneSignalDevice reads it back from the app info
      // instance. The awaits run in sequence so the server update sees the new player id.
      SaveDevicePushNotificationIdForAndroidAndIOSVoipNotifications(key);

      await RegisterOneSignalDeviceAsync();
      await UpdateServerPlayerIdIfNeededAsync();
    }

    public async Task RegisterAndUpdateOneSignalPlayerIdForUserNotifications(string key)
    {
      // Same order as the VoIP path, but it uses the regular token and the user-notification
      // OneSignal app.
      SaveDevicPushNotificationIdForIOSUNUserNotifications(key);

      await RegisterRegularNotificationsOneSignalDeviceAsync();
      await UpdateServerPlayerIdIfNeededAsync();
    }

    public void SaveDevicePushNotificationIdForAndroidAndIOSVoipNotifications(string key)
    {
      // An unchanged key causes no database write.
      if (_appInfoService.Instance.PushNotificationId == key)
        return;

      _appInfoService.Instance.PushNotificationId = key;
      // The whole app info record is updated, not just this column.
      _dbContext.RunDbOperation(() =>
        {
          _dbContext.Db.Update(_appInfoService.Instance);
        },
        true,
        nameof(SaveDevicePushNotificationIdForAndroidAndIOSVoipNotifications));
    }

    public void SaveDevicPushNotificationIdForIOSUNUserNotifications(string key)
    {
      if (_appInfoService.Instance.RegularPushNotificationId == key)
        return;

      _appInfoService.Instance.RegularPushNotificationId = key;
      _dbContext.RunDbOperation(() =>
        {
          _dbContext.Db.Update(_appInfoService.Instance);
        },
        true,
        nameof(SaveDevicPushNotificationIdForIOSUNUserNotifications));
    }

    /// <summary>
    /// Runs the synchronous update on a task started by Task.Factory.StartNew.
    /// </summary>
    public Task<bool> UpdateServerPlayerIdIfNeededAsync()
    {
      return Task.Factory.StartNew(() => { return UpdateServerPlayerIdIfNeeded(); });
    }

    public bool UpdateServerPlayerIdIfNeeded()
    {
      LogHelper.Call(
        nameof(PushNotificationService),
        nameof(UpdateServerPlayerIdIfNeeded),
        $"PushNotificationId/RegularPushNotificationId: {_appInfoService.Instance.PushNotificationId} / {_appInfoService.Instance.RegularPushNotificationId}, OneSignalPlayerId/RegularNotificationOneSignalPlayerId: {_appInfoService.Instance.OneSignalPlayerId} / {_appInfoService.Instance.RegularNotificationOneSignalPlayerId}, AppInstanceId: {_appInfoService.Instance.DeviceID}");

      // With no signed-in user there is nothing to sync, and that counts as success.
      if (!_userService.IsAuthenticated)
        return true;

      // Without internet access it reports failure without trying the call.
      if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
        return false;

      // The server call is skipped only when each id is either empty or already equal to the
      // current user's copy. Example: the player id is "A" and the user also has "A", and the
      // regular id is empty, so the method returns true with no call. If the regular id were "B"
      // while the user has "C", the call is made.
      if (string.IsNullOrWhiteSpace(_appInfoService.Instance.OneSignalPlayerId) ||
          _userService.CurrentUser.OneSignalPlayerId == _appInfoService.Instance.OneSignalPlayerId)
      {
        if (string.IsNullOrWhiteSpace(_appInfoService.Instance.RegularNotificationOneSignalPlayerId) ||
            _userService.CurrentUser.RegularNotificationOneSignalPlayerId ==
            _appInfoService.Instance.RegularNotificationOneSignalPlayerId)
        {
          return true;
        }
      }

      // Both ids are always sent together, even when only one changed, and an empty id is sent as
      // it is.
      var apiResult = _restService.PushUpdateDeviceKeyForPushNotifications(new PushIdModel
      {
        AppInstanceId = _appInfoService.Instance.DeviceID,
        PlayerId = _appInfoService.Instance.OneSignalPlayerId,
        NotificationPlayerId = _appInfoService.Instance.RegularNotificationOneSignalPlayerId,
        DeviceInfo = new DeviceInfoModel()
      });

      // Only on success are the ids copied onto the current user and persisted, so the next call's
      // check above skips the request.
      if (_apiModelProcessor.Process(apiResult))
      {
        _userService.CurrentUser.OneSignalPlayerId = _appInfoService.Instance.OneSignalPlayerId;
        _userService.CurrentUser.RegularNotificationOneSignalPlayerId =
          _appInfoService.Instance.RegularNotificationOneSignalPlayerId;

        _dbContext.RunDbOperation(() =>
          {
            _dbContext.Db.Update(_userService.CurrentUser);
          },
          true,
          nameof(UpdateServerPlayerIdIfNeeded));

        return true;
      }

      return false;
    }

    /// <summary>
    /// An unchanged player id causes no write.
    /// </summary>
    private void SaveOneSignalPlayerId(string playerId)
    {
      if (_appInfoService.Instance.OneSignalPlayerId == playerId)
        return;

      _appInfoService.Instance.OneSignalPlayerId = playerId;
      _dbContext.RunDbOperation(() =>
        {
          _dbContext.Db.Update(_appInfoService.Instance);
        },
        true,
        nameof(SaveOneSignalPlayerId));
    }

    private void SaveRegularNotificationOneSignalPlayerId(string playerId)
    {
      if (_appInfoService.Instance.RegularNotificationOneSignalPlayerId == playerId)
        return;

      _appInfoService.Instance.RegularNotificationOneSignalPlayerId = playerId;
      _dbContext.RunDbOperation(() =>
        {
          _dbContext.Db.Update(_appInfoService.Instance);
        },
        true,
        nameof(SaveRegularNotificationOneSignalPlayerId));
    }

    /// <summary>
    /// Returns true when there is nothing to register, meaning there is no token or no OneSignal
    /// app id is set. It returns false only when the add-device call gives no successful result.
    /// Device types other than IOS are sent as Android. ExternalUserId is null when there is no
    /// current user.
    /// </summary>
    private bool RegisterOneSignalDevice()
    {
      LogHelper.Call(nameof(PushNotificationService), nameof(RegisterOneSignalDevice), null);

      if (string.IsNullOrEmpty(_appInfoService.Instance.PushNotificationId) ||
          string.IsNullOrEmpty(ApplicationSettings.OneSignalAppID))
      {
        return true;
      }

      var apiResult = _restService.OneSignalAddDevice(new AddDeviceRequestModel
      {
        AppId = ApplicationSettings.OneSignalAppID,
        DeviceType = ApplicationSettings.DeviceType == DeviceType.IOS
          ? OneSignalDeviceTypeEnum.iOS
          : OneSignalDeviceTypeEnum.Android,
        Identifier = _appInfoService.Instance.PushNotificationId,
        ExternalUserId = _userService.CurrentUser?.UserAccountId.ToString()
      });
      // The result is checked directly here rather than through the api model processor that the
      // server update uses.
      if (apiResult != null && apiResult.Data != null && apiResult.Data.Success)
      {
        SaveOneSignalPlayerId(apiResult.Data.Id);
        return true;
      }

      return false;
    }

    private Task<bool> RegisterOneSignalDeviceAsync()
    {
      return Task.Factory.StartNew(() => { return RegisterOneSignalDevice(); });
    }

    /// <summary>
    /// Mirrors RegisterOneSignalDevice, but uses the user-notification app id and the regular
    /// token, and saves into the regular player id.
    /// </summary>
    private bool RegisterRegularNotificationsOneSignalDevice()
    {
      LogHelper.Call(
        nameof(PushNotificationService),
        nameof(RegisterRegularNotificationsOneSignalDevice),
        null);

      if (string.IsNullOrEmpty(_appInfoService.Instance.RegularPushNotificationId) ||
          string.IsNullOrEmpty(ApplicationSettings.UserNotificationOneSignalAppID))
      {
        return true;
      }

      var apiResult = _restService.OneSignalAddDevice(new AddDeviceRequestModel
      {
        AppId = ApplicationSettings.UserNotificationOneSignalAppID,
        DeviceType = ApplicationSettings.DeviceType == DeviceType.IOS
          ? OneSignalDeviceTypeEnum.iOS
          : OneSignalDeviceTypeEnum.Android,
        Identifier = _appInfoService.Instance.RegularPushNotificationId,
        ExternalUserId = _userService.CurrentUser?.UserAccountId.ToString()
      });
      if (apiResult != null && apiResult.Data != null && apiResult.Data.Success)
      {
        SaveRegularNotificationOneSignalPlayerId(apiResult.Data.Id);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Returns a plain Task, so the bool result is not passed on to callers.
    /// </summary>
    private Task RegisterRegularNotificationsOneSignalDeviceAsync()
    {
      return Task.Factory.StartNew(() => { return RegisterRegularNotificationsOneSignalDevice(); });
    }
  }
}
