/*
 * One validation message with an optional category. A null message throws, so IsEmpty is false for
 * every constructed instance. The one-argument constructor leaves Category null.
 */
using System;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;

namespace TORRINOR.Mobile.Infrastructure.Common.Validation
{
	public class ValidationMessage : IValidationMessage
	{
		public string Category { get; }
		public string Message { get; }
		public bool IsEmpty => Message == null;

		public ValidationMessage(string message) : this(null, message)
		{
		}

		public ValidationMessage(string category, string message)
		{
			Category = category;
			Message = message ?? throw new ArgumentNullException(nameof(message));
		}
	}
}
