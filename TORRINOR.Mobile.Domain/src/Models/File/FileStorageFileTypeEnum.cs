/*
 * Kinds of stored file: profile image at 1 and expense receipt at 2. IImageStoreInfoService takes
 * one of these to return the info for that file kind.
 */
namespace TORRINOR.Mobile.Domain.Models.File
{
    public enum FileStorageFileTypeEnum
    {
        ProfileImage = 1,
        ExpenseReceipt = 2
    }
}
