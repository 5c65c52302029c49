/*
 * Keeps currency and distance company settings in a repository-backed record and refreshes them
 * from the REST service. The getters read the stored record, and the Update methods fetch from the
 * server on worker threads and write the results back. Every repository access, including Clear,
 * takes the same _dataLock, so reads never interleave with writes. Unauthenticated callers get new
 * default models from the getters, and the Update methods do nothing for them.
 */
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Api.Interfaces;
using TORRINOR.Mobile.Domain.DataAccess.Repositories.Interfaces;
using TORRINOR.Mobile.Domain.Models.CompanySettings;
using TORRINOR.Mobile.Domain.Services.Interfaces;

namespace TORRINOR.Mobile.Domain.Services
{
    public class CompanySettingsService : ICompanySettingsService
    {
        private readonly IRestService _restService;
        private readonly IUserService _userService;
        private readonly IApiModelProcessor _apiModelProcessor;
        /// <summary>
        /// Covers only repository reads and writes; the network calls in the Update methods run
        /// outside it, so a slow request does not block the getters.
        /// </summary>
        private readonly object _dataLock = new object();
        private readonly ICompanySettingsRepository _companySettingsRepository;

        public CompanySettingsService(IRestService restService, IUserService userService, IApiModelProcessor apiModelProcessor, ICompanySettingsRepository companySettingsRepository)
        {
            _restService = restService;
            _userService = userService;
            _apiModelProcessor = apiModelProcessor;
            _companySettingsRepository = companySettingsRepository;
        }

        public CurrencyModel GetCurrencySettings()
        {
            if (!_userService.IsAuthenticated)
            {
                // A new default instance is returned rather than null, so callers need no null
                // check, but this value is not stored.
                return new CurrencyModel();
            }

            lock (_dataLock)
            {
                return _companySettingsRepository.GetOrCreate().Currency;
            }
        }

        public DistanceModel GetDistanceSettings()
        {
            if (!_userService.IsAuthenticated)
            {
                return new DistanceModel();
            }

            lock (_dataLock)
            {
                return _companySettingsRepository.GetOrCreate().Distance;
            }
        }

        public Task Update()
        {
            // Both fetches run concurrently, and the returned task completes only when both have
            // finished. A fault in either one surfaces through the combined task.
            return Task.WhenAll(UpdateCurrencySettings(), UpdateDistanceSettings());
        }

        public Task UpdateCurrencySettings()
        {
            return Task.Factory.StartNew(
                () =>
                {
                    if (!_userService.IsAuthenticated)
                    {
                        return;
                    }

                    // Blocking call, acceptable here because it runs on a pool thread started by
                    // StartNew.
                    var result = _restService.GetCurrencySettings();

                    // Stored settings are overwritten only when the processor accepts the
                    // response. On failure the previous values stay in place.
                    if (_apiModelProcessor.Process(result))
                    {
                        SetCurrencySettings(result.Data);
                    }
                }
            );
        }

        public Task UpdateDistanceSettings()
        {
            return Task.Factory.StartNew(
                () =>
                {
                    if (!_userService.IsAuthenticated)
                    {
                        return;
                    }

                    var result = _restService.GetDistanceSettings();

                    if (_apiModelProcessor.Process(result))
                    {
                        SetDistanceSettings(result.Data);
                    }
                }
            );
        }

        public void Clear()
        {
            lock (_dataLock)
            {
                _companySettingsRepository.Clear();
            }
        }

        private void SetCurrencySettings(CurrencyModel model)
        {
            lock (_dataLock)
            {
                // GetOrCreate is called again at write time instead of reusing an earlier
                // reference, so a Clear between fetch and write results in a freshly created
                // record receiving the value.
                _companySettingsRepository.GetOrCreate().Currency = model;
            }
        }

        private void SetDistanceSettings(DistanceModel model)
        {
            lock (_dataLock)
            {
                _companySettingsRepository.GetOrCreate().Distance = model;
            }
        }
    }
}
