/*
 * Exception thrown by PhotoGrab.Pick when the media plugin reports that photo picking is not
 * supported.
 */
using System;

namespace TORRINOR.Mobile.Infrastructure.Common.Photo
{
	public class NoPhotoSelectionSupported : Exception
	{
		public NoPhotoSelectionSupported()
		{
		}

		public NoPhotoSelectionSupported(string message)
			: base(message)
		{
		}
	}
}
