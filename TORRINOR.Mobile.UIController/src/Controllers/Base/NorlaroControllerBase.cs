/*
 * Lets derived controllers run asynchronous work through the process storage, which receives the
 * controller as owner, an id and a flag marking whether the work blocks the UI.
 */
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.UIController.Controllers.Base
{
    public abstract class NorlaroControllerBase
    {
        protected NorlaroControllerBase(IProcessStorage processStorage)
        {
            _processStorage = processStorage;
        }

        private readonly IProcessStorage _processStorage;

        /// <summary>
        /// Passes true as the blocking flag; the UI-free variant below passes false.
        /// </summary>
        protected async Task StartUIBlockingProcessIfNeeded(string id, System.Func<Task> work)
        {
            await _processStorage.StartProcessIfNeeded(this, id, true, work);
        }

        protected async Task StartUIFreeProcessIfNeeded(string id, System.Func<Task> work)
        {
            await _processStorage.StartProcessIfNeeded(this, id, false, work);
        }
    }
}
