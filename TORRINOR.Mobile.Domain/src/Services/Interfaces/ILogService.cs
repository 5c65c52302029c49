/*
 * Contract to send the logs, yielding a nullable int, and to send a single error log with an
 * optional call id and code.
 */
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface ILogService
    {
        Task<int?> SendLogs();
        Task SendErrorLog(int? callId, int? code, string eventName, string message);
    }
}
