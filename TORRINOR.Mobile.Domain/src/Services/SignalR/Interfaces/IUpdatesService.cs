/*
 * Declares a hub service that raises events for account updates (profile, call ratings, scheduled
 * calls, notes, language policy) and lets the user go online or offline.
 */
using System;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Api.Models.Call;
using TORRINOR.Mobile.Domain.Api.Models.Profile;
using TORRINOR.Mobile.Domain.Models.Note;

namespace TORRINOR.Mobile.Domain.Services.SignalR.Interfaces
{
    public interface IUpdatesService : ISignalRService
    {
        /// <summary>
        /// Settable here, besides being changed through GoOnline, GoOffline and their WentOnline
        /// and WentOffline events.
        /// </summary>
        bool IsOnline { get; set; }

        /// <summary>
        /// Only ProfileUpdated, CallRated and NewNoteCreated carry a payload; the other events use
        /// plain EventHandler.
        /// </summary>
        event EventHandler<ProfileModel> ProfileUpdated;
        event EventHandler<CallRateModel> CallRated;
        event EventHandler WentOnline;
        event EventHandler WentOffline;
        event EventHandler ScheduledCallQuantityChanged;
        event EventHandler NextScheduledCallChanged;
        event EventHandler<NoteModel> NewNoteCreated;
        event EventHandler LanguagePolicyUpdated;
        Task GoOnline();
        Task GoOffline();
    }
}
