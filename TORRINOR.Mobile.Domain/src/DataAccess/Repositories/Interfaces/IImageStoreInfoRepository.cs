/*
 * Int-keyed repository of FileStorageInfoModel that adds a GetOrCreate method taking no key.
 */
using TORRINOR.Mobile.Domain.Models.File;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Domain.DataAccess.Repositories.Interfaces
{
    public interface IImageStoreInfoRepository : IRepository<int, FileStorageInfoModel>
    {
        FileStorageInfoModel GetOrCreate();
    }
}
