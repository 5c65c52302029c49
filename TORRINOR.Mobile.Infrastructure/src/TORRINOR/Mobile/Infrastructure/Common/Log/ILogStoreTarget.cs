/*
 * Reads stored log messages back as one string, and deletes the stored logs.
 */
namespace TORRINOR.Mobile.Infrastructure.Common.Log
{
    public interface ILogStoreTarget
    {
        string GetLogMessages();

        void RemoveLogs();
    }
}
