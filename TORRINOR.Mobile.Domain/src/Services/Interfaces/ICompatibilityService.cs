/*
 * Contract that asks the server about compatibility asynchronously and returns a
 * CompatibilityResponseModel.
 */
using TORRINOR.Mobile.Domain.Api.Models;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface ICompatibilityService
    {
        Task<CompatibilityResponseModel> GetServerCompatibility();
    }
}
