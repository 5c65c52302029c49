/*
 * Validates an object by reflection in two passes. First, public instance properties carrying
 * [Required] are checked against each such attribute. Then every instance method marked with
 * ValidationMethodAttribute is run and its messages are collected. The result is reduced to a
 * pass/fail bool, or copied into an IValidationContainer that is cleared first unless the caller
 * says otherwise. Property errors come before method errors, and null or empty messages from
 * methods are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;

namespace TORRINOR.Mobile.Infrastructure.Common.Validation
{
	public static class ValidationProcessor
	{
		public static bool ProcessValidation(object objectToValidate)
		{
			// The full message list is built before Any runs, so every check and validation method
			// executes even when the first one fails.
			return !GetValidationMessages(objectToValidate).Any();
		}

		public static void ProcessValidation(object objectToValidate, IValidationContainer validationContainer, bool cleanValidationContainerBefore = true)
		{
			if (cleanValidationContainerBefore)
			{
				// Pass false to add these messages to ones already in the container, for example
				// from a second object.
				validationContainer.Clear();
			}

			foreach (IValidationMessage x in GetValidationMessages(objectToValidate))
			{
				validationContainer.Add(x);
			}
		}

		private static IEnumerable<IValidationMessage> GetValidationMessages(object objectToValidate)
		{
			List<IValidationMessage> res = new List<IValidationMessage>();

			foreach (PropertyInfo x in GetProperties(objectToValidate))
			{
				// Each Required attribute is checked separately. IsValid fails on null and, unless
				// AllowEmptyStrings is set, on empty or whitespace strings.
				IEnumerable<RequiredAttribute> requiredAttributes = x.GetCustomAttributes<RequiredAttribute>();
				foreach (RequiredAttribute y in requiredAttributes)
				{
					var v = x.GetValue(objectToValidate);
					if (!y.IsValid(v))
					{
						// ErrorMessage is null if the attribute did not set one; the attribute's
						// default message for the property is used instead.
						res.Add(new ValidationMessage(y.ErrorMessage ?? y.FormatErrorMessage(x.Name)));
					}
				}
			}

			foreach (MethodInfo x in GetValidationMethods(objectToValidate))
			{
				IEnumerable<ValidationMethodAttribute> attributes = x.GetCustomAttributes<ValidationMethodAttribute>();
				foreach (ValidationMethodAttribute y in attributes)
				{
					// Each marking attribute invokes the method again, so a method carrying two
					// attributes runs twice.
					IEnumerable<IValidationMessage> messages = y.GetValidationMessages(objectToValidate, x);
					if (messages != null)
					{
						foreach (IValidationMessage z in messages)
						{
							if (z != null && !z.IsEmpty)
							{
								res.Add(z);
							}
						}
					}
				}
			}

			return res;
		}

		private static IEnumerable<PropertyInfo> GetProperties(object objectToValidate)
		{
			Type type = objectToValidate.GetType();
			// Public instance properties include inherited public ones. Non-public properties are
			// not checked.
			PropertyInfo[] allProperties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
			foreach (PropertyInfo x in allProperties)
			{
				if (x.GetCustomAttribute(typeof(RequiredAttribute)) != null)
				{
					yield return x;
				}
			}
		}

		private static IEnumerable<MethodInfo> GetValidationMethods(object objectToValidate)
		{
			Type type = objectToValidate.GetType();
			// Non-public methods are included, but private methods declared on a base class are
			// not returned by GetMethods.
			MethodInfo[] allMethods = type.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			foreach (MethodInfo x in allMethods)
			{
				if (x.GetCustomAttribute(typeof(ValidationMethodAttribute)) != null)
				{
					yield return x;
				}
			}
		}
	}
}
