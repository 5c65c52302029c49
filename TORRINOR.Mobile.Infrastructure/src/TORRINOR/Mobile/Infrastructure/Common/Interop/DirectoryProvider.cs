/*
 * Settable holder for the data root path, the photos directory path and the photos directory name.
 */
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;

namespace TORRINOR.Mobile.Infrastructure.Common.Interop
{
    public class DirectoryProvider : IDirectoryProvider
    {
        public string DataRootDirectory { get; set; }
        public string PhotosDirectory { get; set; }
        public string PhotosDirectoryName { get; set; }
    }
}
