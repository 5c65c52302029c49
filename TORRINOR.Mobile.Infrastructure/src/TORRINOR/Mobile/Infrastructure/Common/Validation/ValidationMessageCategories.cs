/*
 * Names validation message categories; Connection is the one category defined here.
 */
namespace TORRINOR.Mobile.Infrastructure.Common.Validation
{
    public static class ValidationMessageCategories
    {
        public const string Connection = "Connection";
    }
}
