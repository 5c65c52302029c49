/*
 * Returns the innermost exception of a chain, or null for null input.
 */
using System;

namespace TORRINOR.Mobile.Infrastructure.Common.Helpers
{
    public static class ExceptionsExtensions
    {
        public static Exception Unwrap(this Exception ex)
        {
            if (ex == null)
                return null;

            var baseEx = ex.GetBaseException();
            // Follows any InnerException left after GetBaseException, so the returned exception
            // never has an inner one.
            while (baseEx.InnerException != null)
            {
                baseEx = baseEx.InnerException;
            }

            return baseEx;
        }
    }
}
