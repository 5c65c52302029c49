/*
 * Holds file storage info models in memory and gives callers one shared instance through
 * GetOrCreate. That method reads the first stored model and, when there is none, creates a default
 * one and adds it before returning. The explicit IRepository members forward unchanged to
 * MemoryRepository, so interface callers see the same items GetOrCreate reads and adds.
 */
using System.Linq;


using System.Collections.Generic;


using TORRINOR.Mobile.Domain.DataAccess.Repositories.Interfaces;

using TORRINOR.Mobile.Domain.Models.File;

using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

using TORRINOR.Mobile.Infrastructure.DataAccess.Repositories;

namespace TORRINOR.Mobile.Domain.DataAccess.Repositories
{
    public class ImageStoreInfoRepository : MemoryRepository<FileStorageInfoModel>, IImageStoreInfoRepository
    {
        /// <summary>
        /// Only the first model from Items() is returned; any further stored models are ignored by
        /// this method.
        /// </summary>
        public FileStorageInfoModel GetOrCreate()
        {
            var data = Items().FirstOrDefault();

            // FirstOrDefault gives null on an empty store; adding the new default here means the
            // next call returns this same object.
            if (data == null)
            {
                data = new FileStorageInfoModel();
                Add(data);
            }

            return data;
        }

        IQueryable<FileStorageInfoModel> IRepository<int, FileStorageInfoModel>.Items()
        {
            return base.Items();
        }

        FileStorageInfoModel IRepository<int, FileStorageInfoModel>.GetById(int id)
        {
            return base.GetById(id);
        }

        FileStorageInfoModel IRepository<int, FileStorageInfoModel>.Get(ISpecification<FileStorageInfoModel> spec)
        {
            return base.Get(spec);
        }

        IEnumerable<FileStorageInfoModel> IRepository<int, FileStorageInfoModel>.GetAll(ISpecification<FileStorageInfoModel> spec)
        {
            return base.GetAll(spec);
        }

        void IRepository<int, FileStorageInfoModel>.Add(FileStorageInfoModel entity)
        {
            base.Add(entity);
        }

        void IRepository<int, FileStorageInfoModel>.Add(IEnumerable<FileStorageInfoModel> entities)
        {
            base.Add(entities);
        }

        void IRepository<int, FileStorageInfoModel>.Remove(FileStorageInfoModel entity)
        {
            base.Remove(entity);
        }

        void IRepository<int, FileStorageInfoModel>.Clear()
        {
            base.Clear();
        }
    }
}
