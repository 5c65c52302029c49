/*
 * Contract that refreshes the image store info asynchronously and returns it, either whole or for
 * one FileStorageFileTypeEnum value.
 */
using TORRINOR.Mobile.Domain.Models.File;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface IImageStoreInfoService
    {
        Task UpdateImageStoreInfo();
        FileStorageInfoModel GetImageStoreInfo();
        FileStorageFileTypeInfoModel GetImageStoreInfo(FileStorageFileTypeEnum fileStorageFileType);
    }
}
