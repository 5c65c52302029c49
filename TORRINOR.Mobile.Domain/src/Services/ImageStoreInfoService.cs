/*
 * Keeps a local copy of the server's file storage settings and serves lookups from it.
 * UpdateImageStoreInfo fetches the settings over REST and makes no sign-in check; on success it
 * replaces the stored record. Reads go to the repository and never touch the network. A shared
 * lock keeps the replace step (Clear then Add) and GetImageStoreInfo apart, so a reader never
 * observes the empty repository between those two calls.
 */
using TORRINOR.Mobile.Domain.Api.Interfaces;
using TORRINOR.Mobile.Domain.DataAccess.Repositories.Interfaces;
using TORRINOR.Mobile.Domain.Models.File;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common;
using TORRINOR.Mobile.Infrastructure.RESTClient.Models;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services
{
    public class ImageStoreInfoService : IImageStoreInfoService
    {
        private readonly object _dataLock = new object();

        private readonly IApiModelProcessor _apiModelProcessor;
        private readonly IRestService _restService;
        private readonly IImageStoreInfoRepository _imageStoreInfoRepository;

        public ImageStoreInfoService(
            IRestService restService,
            IImageStoreInfoRepository imageStoreInfoRepository,
            IApiModelProcessor apiModelProcessor)
        {
            _apiModelProcessor = apiModelProcessor;
            _restService = restService;
            _imageStoreInfoRepository = imageStoreInfoRepository;
        }

        public FileStorageInfoModel GetImageStoreInfo()
        {
            lock (_dataLock)
            {
                return _imageStoreInfoRepository.GetOrCreate();
            }
        }

        public FileStorageFileTypeInfoModel GetImageStoreInfo(FileStorageFileTypeEnum fileStorageFileType)
        {
            // Picks the first entry for the requested file type, or null when the stored info has
            // no entry of that type.
            return GetImageStoreInfo().FileTypeInfo.FirstOrDefault(x => x.FileStorageFileType == fileStorageFileType);
        }

        public async Task UpdateImageStoreInfo()
        {
            await Task.Factory.StartNew(() =>
            {
                ApiResult<FileStorageInfoModel> apiModel = this._restService.GetImageStoreInfo();
                // A rejected fetch leaves the previously stored info in place.
                if (this._apiModelProcessor.Process(apiModel))
                {
                    this.SetImageStoreInfo(apiModel.Data);
                }
            });
        }

        private void SetImageStoreInfo(FileStorageInfoModel imageStoreInfo)
        {
            lock (_dataLock)
            {
                this._imageStoreInfoRepository.Clear();
                this._imageStoreInfoRepository.Add(imageStoreInfo);
            }
        }
    }
}
