/*
 * Checks server compatibility when needed and offers a Clear call.
 */
using System.Threading.Tasks;

namespace TORRINOR.Mobile.UIController.Controllers.Interfaces
{
    public interface ICompatibilityManager
    {
        Task CheckServerCompatibilityIfNeeded();

        void Clear();
    }
}
