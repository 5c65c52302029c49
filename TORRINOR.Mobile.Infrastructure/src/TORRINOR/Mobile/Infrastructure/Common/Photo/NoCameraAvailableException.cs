/*
 * Exception thrown by PhotoGrab.Shoot when the media plugin reports no camera or no photo capture
 * support.
 */
using System;

namespace TORRINOR.Mobile.Infrastructure.Common.Photo
{
	public class NoCameraAvailableException : Exception
	{
		public NoCameraAvailableException()
		{
		}

		public NoCameraAvailableException(string message)
			: base(message)
		{
		}
	}
}
