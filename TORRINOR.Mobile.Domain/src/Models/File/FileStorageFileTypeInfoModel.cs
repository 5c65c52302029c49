/*
 * Describes how files of one type are stored, with a base URL, an extension and the sizes
 * available; ImageUrl reads it and sorts Sizes in place.
 */
namespace TORRINOR.Mobile.Domain.Models.File
{
    public class FileStorageFileTypeInfoModel
    {
        public FileStorageFileTypeEnum FileStorageFileType { get; set; }
        public string BaseUrl { get; set; }
        public string Extension { get; set; }
        public string UrlPattern { get; set; }
        public int?[] Sizes { get; set; }
    }
}
