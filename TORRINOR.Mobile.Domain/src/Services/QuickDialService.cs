/*
 * Keeps quick-dial settings in a repository, replaces them with data fetched from the server, and
 * filters them per company account. Update fetches on a background task, and SetSettings clears
 * and refills the repository under _dataLock. GetSettings copies the items under the same lock.
 * GetSettingsFor narrows the copy by account, by which languages each allowed call type supports,
 * and by service type. Callers that are not authenticated get an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Api.Interfaces;
using TORRINOR.Mobile.Domain.Api.Models.QuickDial;
using TORRINOR.Mobile.Domain.DataAccess.Repositories;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.QuickDial;
using TORRINOR.Mobile.Domain.Services.Interfaces;

namespace TORRINOR.Mobile.Domain.Services
{
  public class QuickDialService : IQuickDialService
  {
    private readonly IApiModelProcessor _apiModelProcessor;
    private readonly IQuickDialInfoRepository _quickDialInfoRepository;
    private readonly IRestService _restService;
    private readonly IUserService _userService;
    private readonly IDictionaryService _dictionaryService;

    /// <summary>
    /// Guards the repository so a reader never sees a set that is only half refilled between Clear
    /// and Add.
    /// </summary>
    private readonly object _dataLock = new object();

    public QuickDialService(
      IApiModelProcessor apiModelProcessor,
      IQuickDialInfoRepository quickDialInfoRepository,
      IRestService restService,
      IUserService userService,
      IDictionaryService dictionaryService)
    {
      _apiModelProcessor = apiModelProcessor;
      _quickDialInfoRepository = quickDialInfoRepository;
      _restService = restService;
      _userService = userService;
      _dictionaryService = dictionaryService;
    }

    public IList<QuickDialInfoModel> GetSettings()
    {
      if (!_userService.IsAuthenticated)
        return new List<QuickDialInfoModel>();

      lock (_dataLock)
      {
        // ToList inside the lock returns a snapshot that later changes cannot alter.
        return _quickDialInfoRepository.Items().ToList();
      }
    }

    public IList<QuickDialInfoModel> GetSettingsFor(int companyAccountId)
    {
      if (!_userService.IsAuthenticated)
        return new List<QuickDialInfoModel>();

      var settings = GetSettings();
      settings = settings
        .Where(s => s.CompanyAccountId == companyAccountId)
        .ToList();

      var languagesForAudioCallType =
        _dictionaryService.GetLanguagesFor(CommunicationTypeEnum.Audio, companyAccountId);
      var languagesForVideoCallType =
        _dictionaryService.GetLanguagesFor(CommunicationTypeEnum.Video, companyAccountId);

      // && binds tighter than ||, so a setting is kept when, for each call type it allows, both of
      // its languages are offered for that type. Example: audio is allowed and video is not, and
      // Language1 is in the audio list but Language2 is not, so the setting is dropped. A setting
      // that allows neither type is always kept.
      settings = settings
        .Where(s =>
          (!s.AudioAllowed || languagesForAudioCallType.Contains(s.Language1) &&
           languagesForAudioCallType.Contains(s.Language2)) &&
          (!s.VideoAllowed || languagesForVideoCallType.Contains(s.Language1) &&
           languagesForVideoCallType.Contains(s.Language2)))
        .ToList();

      // Keeps only settings whose service type is offered for this account.
      var serviceTypes = _dictionaryService.GetServiceTypesFor(companyAccountId);
      settings = settings
        .Where(s => serviceTypes.Contains(s.ServiceType))
        .ToList();

      return settings;
    }

    public IList<QuickDialInfoModel> GetSettingsFor(int[] companyAccountId)
    {
      if (!_userService.IsAuthenticated)
        return new List<QuickDialInfoModel>();

      // Results are concatenated in array order. A repeated account id yields its settings twice,
      // and each id reads the repository again.
      return companyAccountId
        .SelectMany(c => { return GetSettingsFor(c); })
        .ToList();
    }

    public void Clear()
    {
      lock (_dataLock)
      {
        _quickDialInfoRepository.Clear();
      }
    }

    public void SetSettings(QuickDialSettingsDTO quickDialSettings)
    {
      // A null DTO or a null list leaves the stored settings untouched, while an empty list clears
      // them.
      if (quickDialSettings == null)
        return;

      if (quickDialSettings.Settings == null)
        return;

      lock (_dataLock)
      {
        _quickDialInfoRepository.Clear();

        foreach (var quickDialSetting in quickDialSettings.Settings)
        {
          // Each model gets the current user's default service type, or null when there is no
          // user.
          _quickDialInfoRepository.Add(new QuickDialInfoModel(quickDialSetting, _userService.CurrentUser?.DefaultServiceType));
        }
      }
    }

    public Task Update()
    {
      return Task.Factory.StartNew(() =>
      {
        if (!_userService.IsAuthenticated)
          return;

        var settings = _restService.RoutingGetSettings();
        // Stored settings are replaced only when the processor accepts the response.
        if (_apiModelProcessor.Process(settings))
        {
          SetSettings(settings.Data);
        }
      });
    }
  }
}
