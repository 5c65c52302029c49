/*
 * Supplies the app's data root directory and the photos directory, both as a path and as a name.
 */
namespace TORRINOR.Mobile.Infrastructure.Common.Interfaces
{
    public interface IDirectoryProvider
    {
        string DataRootDirectory { get; }

        string PhotosDirectory { get; }

        string PhotosDirectoryName { get; }
    }
}
