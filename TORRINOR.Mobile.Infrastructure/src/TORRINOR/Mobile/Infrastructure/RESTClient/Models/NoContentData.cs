/*
 * Empty sealed class whose instances carry no data.
 */
namespace TORRINOR.Mobile.Infrastructure.RESTClient.Models
{
    public sealed class NoContentData
    {
        public NoContentData()
        {
        }
    }
}
