/*
 * Holds the storage descriptions for all file types as a single entity whose Id is fixed at -1.
 * The list starts out empty, so it is not null unless a caller replaces it.
 */
using System.Collections.Generic;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Domain.Models.File
{
    public class FileStorageInfoModel : IEntity<int>
    {
        public int Id => -1;
        public List<FileStorageFileTypeInfoModel> FileTypeInfo { get; set; } = new List<FileStorageFileTypeInfoModel>();
    }
}
