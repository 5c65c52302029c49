using System.Threading.Tasks;

namespace TORRINOR.Mobile.Infrastructure.Common.Interfaces
{

    /// <summary>
    /// Image objects are typed as object because their concrete type depends on the platform.
    /// </summary>
    public interface IMediaService
    {
        //<summary>
        //Saves the image by its url and returns the local path.
        //Provide the filename without path to save to app-specific storage folder.
        //</summary> 
        Task<string> SaveImage(string url, string fileName = null);

        /// <summary>
        /// Saves the native image object to file and returns the generated path.
        /// </summary>
        string SaveNativeImageObject(object imageObject, string fileName = null);

        void RemoveImage(string fileName);

        /// <summary>
        /// Resizes the image by specified max width and height. 
        /// Crops to the center to get square image.
        /// </summary> 
        object ResizedSquaredImage(string imageFilePath, float size);
    }
}
