/*
 * Shows the notes of one appointment in pages, both as a flat list and as a list grouped under
 * date headers, and lets the user send a reply. Load clears the paging state and fetches page 1,
 * and LoadNextItems adds each later page in front of the existing notes. While the view model is
 * active, a note pushed by the updates service for the same appointment is appended on the main
 * thread, and NewNoteCreated is raised. Notes are matched by NoteId, so a note that arrives both
 * by push and in a page is listed once. All list changes go through _dataLock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Api.Models;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models.Base;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.UIController.Models.Note
{
    public class AppointmentNotesViewModel : CallStateViewModelBase
    {
        /// <summary>
        /// Static, so the locks are shared by every instance of this view model. Monitor locks are
        /// reentrant, which lets ResetNotes and AppendNotes take _dataLock again when called from
        /// code that already holds it.
        /// </summary>
        private static readonly object _dataLock = new object();
        private static readonly object _loadingLock = new object();
        private const int PageSize = 20;
        private readonly INoteService _noteService;
        private readonly IDateTimeProvider _dateTimeProvider;
        private readonly IUpdatesService _updatesService;
        private readonly ICultureInfoProvider _cultureInfoProvider;
        private int _pageIndex;
        /// <summary>
        /// -1 means not yet loaded. Only a value of 0 returned by the service makes HasMorePages
        /// report no data.
        /// </summary>
        private int _totalItems = -1;
        private int _totalPages = -1;
        private string _reply;
        private bool _loading;

        public string AppointmentIdFormated
        {
            get { return $"APPOINTMENT #{AccountUniqueId}"; }
        }

        public int AppointmentId { get; set; }
        public string AccountUniqueId { get; private set; }

        public NotifiableList<NoteItemModel> Notes { get; } =
            new NotifiableList<NoteItemModel>();

        /// <summary>
        /// A mix of NoteDateItemModel headers and NoteItemModel entries, rebuilt from the notes
        /// each time the notes change. Each entry's ItemType tells which of the two kinds it is.
        /// </summary>
        public NotifiableList<NoteItemModelBase> ConsolidatedNotes { get; } =
            new NotifiableList<NoteItemModelBase>();

        /// <summary>
        /// True before the first page, where _pageIndex is 0, and while the last page received is
        /// below the total. For example it is true after page 2 of 4 and false after page 4 of 4.
        /// </summary>
        public bool HasMorePages =>
            (_pageIndex == 0 || _pageIndex < _totalPages) && _totalItems != 0;

        [Required(ErrorMessage = "Reply text is required.")]
        public string Reply
        {
            get { return _reply; }
            set
            {
                if (_reply == value)
                    return;
                _reply = value;
                OnPropertyChanged();
            }
        }

        public event EventHandler NewNoteCreated;

        public AppointmentNotesViewModel(
            ICallFlowService callFlowService,
            IValidationContainer validationContainer,
            IDialogStorage dialogs,
            IUserService userService,
            IUpdatesService updatesService,
            IProcessStorage processStorage,
            IAppCallStateManager appCallStateManager,
            IConnectionController connectionController,
            INoteService noteService,
            IDateTimeProvider dateTimeProvider,
            IUserServiceAuthController userServiceAuthController,
            ICultureInfoProvider cultureInfoProvider
        ) : base(
            callFlowService,
            validationContainer,
            dialogs,
            userService,
            updatesService,
            processStorage,
            appCallStateManager,
            connectionController,
            userServiceAuthController
        )
        {
            _noteService = noteService;
            _dateTimeProvider = dateTimeProvider;
            _updatesService = updatesService;
            _cultureInfoProvider = cultureInfoProvider;
        }

        public override void Activate()
        {
            // The IsActivated check keeps a repeated Activate from adding the handler twice. A
            // double subscription would append and announce each pushed note twice.
            if (IsActivated)
                return;

            _updatesService.NewNoteCreated += UpdatesSignalRServiceOnNewNoteCreated;
            base.Activate();
        }

        public override async Task Load()
        {
            await base.Load();
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
                return;

            // The counters go back to their unloaded values so that LoadNextItems requests page 1
            // and ResetNotes replaces both lists.
            lock (_dataLock)
            {
                _pageIndex = 0;
                _totalPages = -1;
                _totalItems = -1;
            }

            await LoadNextItems();
        }

        public async Task LoadNextItems()
        {
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
                return;

            if (!HasMorePages)
                return;

            lock (_loadingLock)
            {
                if (_loading)
                    return;
                _loading = true;
            }

            ValidationContainer.Clear();
            var result = await _noteService.GetAppointmentNotes(AppointmentId, PageSize, _pageIndex + 1);
            if (result != null)
            {
                // Using data in a Dto
                lock (_dataLock)
                {
                    // The result is read through its QueryResponseModelBase<NoteModel> type for
                    // the paging fields and items. The page index comes from the service, not from
                    // local counting.
                    _totalItems = ((QueryResponseModelBase<Domain.Models.Note.NoteModel>) result).TotalItems;
                    _totalPages = ((QueryResponseModelBase<Domain.Models.Note.NoteModel>) result).TotalPages;
                    _pageIndex = ((QueryResponseModelBase<Domain.Models.Note.NoteModel>) result).PageIndex;
                    AccountUniqueId = result.AccountUniqueId;
                }

                if (((QueryResponseModelBase<Domain.Models.Note.NoteModel>) result).Items != null)
                {
                    // Page 1 rebuilds both lists from scratch. A later page is merged in, and any
                    // note whose NoteId is already listed is skipped.
                    if (_pageIndex == 1)
                    {
                        ResetNotes(((QueryResponseModelBase<Domain.Models.Note.NoteModel>) result).Items);
                    }
                    else
                    {
                        // When a page adds nothing new, for example because every note on it
                        // already arrived by push, the flag is cleared and the following page is
                        // fetched right away. One call keeps going until some note is added or the
                        // pages run out.
                        var complete = AppendNotes(((QueryResponseModelBase<Domain.Models.Note.NoteModel>) result).Items);
                        if (!complete && HasMorePages)
                        {
                            // The flag must be cleared before the recursive call, because that
                            // call would otherwise stop at its own Loading check.
                            _loading = false;
                            await LoadNextItems();
                            return;
                        }
                    }
                }

                OnPropertyChanged(nameof(HasMorePages));
            }

            _loading = false;
        }

        public async Task SendNote()
        {
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
                return;

            // When validation fails, the error is shown and nothing is sent.
            var validatedOk = Validate();
            if (!validatedOk)
            {
                ValidationHelper.CheckOrShowError();
                return;
            }

            // The process name "AppointmentNotesViewModel.SendNote" identifies this operation to
            // the UI-blocking process helper.
            await StartUIBlockingProcessIfNeeded(nameof(AppointmentNotesViewModel) + "." + nameof(SendNote),
                async () =>
                {
                    ValidationContainer.Clear();
                    await _noteService.SendNote(AppointmentId, Reply);
                    // The reply text is cleared only when the check after sending returns true.
                    // Otherwise the text stays so it can be sent again.
                    if (ValidationHelper.CheckOrShowError())
                        Reply = null;
                });
        }

        public override void Deactivate()
        {
            // Removes the handler added in Activate, so pushed notes stop changing this instance
            // while it is inactive.
            _updatesService.NewNoteCreated -= UpdatesSignalRServiceOnNewNoteCreated;
            base.Deactivate();
        }

        private void UpdateConsolidatedNotes(IEnumerable<NoteItemModel> notes)
        {
            var list = new List<NoteItemModelBase>();
            // Notes that share a formatted date are gathered into one group even when they are not
            // next to each other. Each group is then written out as a date header followed by its
            // notes. Notes on A, A and B produce [A header, note, note, B header, note].
            var grouped = notes
                .GroupBy(x => x.CreatedDateFormated)
                .ToDictionary(x => x.Key, x => (IList<NoteItemModel>) x.ToList())
                ;
            foreach (var key in grouped.Keys)
            {
                list.Add(new NoteDateItemModel(key));
                foreach (var note in grouped[key])
                {
                    list.Add(note);
                }
            }

            ConsolidatedNotes.Reset(list);
        }

        private void ResetNotes(IList<Domain.Models.Note.NoteModel> notesToAdd)
        {
            lock (_dataLock)
            {
                IEnumerable<NoteItemModel> newNotes = notesToAdd
                    .Select(x => new NoteItemModel(x, _dateTimeProvider, _cultureInfoProvider));

                UpdateConsolidatedNotes(newNotes);
                Notes.Reset(newNotes);
            }
        }

        private bool AppendNotes(Domain.Models.Note.NoteModel noteToAdd)
        {
            lock (_dataLock)
            {
                var items = Notes.ToList();
                // A pushed note that is already in the list is ignored, and false is returned so
                // that NewNoteCreated is not raised.
                if (items.All((x => x.NoteId != noteToAdd.NoteId)))
                {
                    // A single pushed note is added at the end of the list, while notes from a
                    // later page are inserted at the start.
                    items.Add(new NoteItemModel(noteToAdd, _dateTimeProvider, _cultureInfoProvider));
                    UpdateConsolidatedNotes(items);
                    Notes.Reset(items);
                    return true;
                }

                return false;
            }
        }

        private bool AppendNotes(IList<Domain.Models.Note.NoteModel> notesToAdd)
        {
            lock (_dataLock)
            {
                var items = Notes.ToList();
                var oldNoteIds = items.Select(x => x.NoteId);
                // Only notes whose NoteId is not already listed are kept. The method returns false
                // when none remain, and LoadNextItems uses that to go on to the next page.
                var filtered = notesToAdd
                    .Where(x => !oldNoteIds.Contains(x.NoteId));
                if (filtered.Any())
                {
                    // Notes from a later page go in front of the current list, keeping their order
                    // from the response.
                    items.InsertRange(0,
                        filtered.Select(x => new NoteItemModel(x, _dateTimeProvider, _cultureInfoProvider)));
                    UpdateConsolidatedNotes(items);
                    Notes.Reset(items);
                    return true;
                }

                return false;
            }
        }

        private void UpdatesSignalRServiceOnNewNoteCreated(object sender, Domain.Models.Note.NoteModel e)
        {
            // The handler moves its work onto the main thread, so list changes and the
            // NewNoteCreated event happen where the bound UI runs. Notes for other appointments
            // are dropped.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (AppointmentId == e.AppointmentId)
                {
                    var appended = AppendNotes(e);
                    if (appended)
                    {
                        NewNoteCreated?.Invoke(this, EventArgs.Empty);
                    }
                }
            });
        }
    }
}
