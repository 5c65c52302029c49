/*
 * Builds the URL of a stored image from its key and the store info for its file type. The
 * constructor picks, once, the stored size that best fits the requested size. ToString then joins
 * base URL, key, optional size and extension into the address. It returns null when the key or
 * base URL is missing.
 */
using System;
using TORRINOR.Mobile.Domain.Models.File;

namespace TORRINOR.Mobile.Domain.Models
{
    public class ImageUrl
    {
        private readonly string _imageKey;
        private readonly FileStorageFileTypeInfoModel _imageStoreInfo;
        private readonly int? _closestImageSize;

        public ImageUrl(string imageKey, int? requestedImageSize, FileStorageFileTypeInfoModel imageStoreInfo)
        {
            _imageKey = imageKey;
            _imageStoreInfo = imageStoreInfo;

            // Missing store info passes null sizes, which gives null, so no size suffix is used.
            _closestImageSize = ClosestSize(imageStoreInfo?.Sizes, requestedImageSize);
        }

        public override string ToString()
        {
            // Returns null rather than a partial URL when the key, the store info or its BaseUrl
            // is missing.
            if (string.IsNullOrEmpty(_imageKey) || _imageStoreInfo == null || string.IsNullOrEmpty(_imageStoreInfo.BaseUrl))
                return null;

            if (_closestImageSize.HasValue)
            {
                return string.Format("{0}/{1}-{2}.{3}",
                                     _imageStoreInfo.BaseUrl,
                                     _imageKey,
                                     _closestImageSize,
                                     _imageStoreInfo.Extension);
            }

            return _imageStoreInfo.BaseUrl + "/" + _imageKey + "." + _imageStoreInfo.Extension;
        }

        /// <summary>
        /// Returns an exact match when one exists, and otherwise the next larger stored size,
        /// clamped to the smallest and largest. With sizes {32, 64, 128, 256}, a request of 100
        /// gives 128, 10 gives 32 and 300 gives 256.
        /// </summary>
        private int? ClosestSize(int?[] sizes, int? requestedImageSize)
        {
            if (sizes == null)
                return null;

            // Sorts the caller's array in place, so the store info's Sizes stay sorted afterwards;
            // BinarySearch needs this order.
            Array.Sort(sizes);
            int index = Array.BinarySearch(sizes, requestedImageSize);

            if (index >= 0)
                return sizes[index];

            // A null request with no null entry in the array selects the largest size.
            if (!requestedImageSize.HasValue)
                return sizes[sizes.Length - 1];

            // The complement of a negative result is the index of the first larger element; for
            // 100 in {32, 64, 128, 256} this is 2.
            index = ~index;
            if (index <= 0)
                return sizes[0];

            // An index past the end, as for 300 giving 4, clamps to the largest size.
            if (index >= sizes.Length - 1)
            {
                return sizes[sizes.Length - 1];
            }

            return sizes[index];
        }
    }
}
