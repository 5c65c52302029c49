/*
 * Marks a parameterless validation method and turns its result into messages. A false bool becomes
 * one message with DefaultErrorMessage. A non-null string or ValidationMessage becomes a single
 * message. An IEnumerable<IValidationMessage> is passed through unchanged. True and null results
 * mean no messages.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;

namespace TORRINOR.Mobile.Infrastructure.Common.Validation
{
	public class ValidationMethodAttribute : Attribute
	{
		public string DefaultErrorMessage { get; set; }

		public string Target { get; set; }

		public ValidationMethodAttribute()
		{
		}

		public ValidationMethodAttribute(string target, string defaultErrorMessage)
		{
			Target = target;
			DefaultErrorMessage = defaultErrorMessage;
		}

		public IEnumerable<IValidationMessage> GetValidationMessages(object target, MethodInfo methodInfo)
		{
			// The method is called with an empty argument array, so a marked method that takes
			// parameters makes Invoke throw.
			object res = methodInfo.Invoke(target, new object[] { });
			if (methodInfo.ReturnType == typeof(bool))
			{
				// Example: a method returning false gives one message carrying
				// DefaultErrorMessage, and one returning true gives null.
				return (!(res is bool) || ((bool)res)) ? null : new[] { new ValidationMessage(DefaultErrorMessage) };
			}

			if (methodInfo.ReturnType == typeof(string))
			{
				return res == null ? null : new[] { new ValidationMessage((string)res) };
			}

			// Return types are matched exactly, so a method declared to return IValidationMessage
			// or List<IValidationMessage> reaches the exception below.
			if (methodInfo.ReturnType == typeof(ValidationMessage))
			{
				return res == null ? null : new[] { (ValidationMessage)res };
			}

			if (methodInfo.ReturnType == typeof(IEnumerable<IValidationMessage>))
			{
				return (IEnumerable<IValidationMessage>)res;
			}

			throw new InvalidOperationException(
				"Validation method " + methodInfo.DeclaringType.Name + "." + methodInfo.Name + " has unsupported return type (" + methodInfo.ReturnType.Name + ")");
		}
	}
}
