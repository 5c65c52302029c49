/*
 * Pages through the server's list of appointments with notes, 20 at a time, using the chosen sort
 * field and search text. Load resets the paging state and fetches page 1, which replaces the list;
 * LoadNextItems then fetches the following pages and appends them while HasMorePages holds. The
 * paging counters are written under one lock, and a flag under another lock keeps one fetch in
 * flight. While active, each new note raises NewNoteAdded and refreshes the unread count from the
 * server.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Models.Note;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Models.Base;
using TORRINOR.Mobile.UIController.Models.CallerApp.Appointment;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.UIController.Models.Note
{
    /// <summary>
    /// All appointments with notes, paged, searchable and sorted, with the count of unread notes.
    /// </summary>
    public class AllNotesViewModel : CallStateViewModelBase
    {
        /// <summary>
        /// The member name is the sort field sent to the server: the appointment date or the date of
        /// the latest note.
        /// </summary>
        public enum SortedByTypeEnum
        {
            /// <summary>
            /// ToString of the member is the sort value sent, "Date" or "DateCreated".
            /// </summary>
            Date = 0,
            DateCreated = 1
        }

        private const int PageSize = 20;

        /// <summary>
        /// Guards the paging counters and the list updates.
        /// </summary>
        private readonly object _dataLock = new object();
        /// <summary>
        /// Guards only the check and set of _loading, so two callers cannot both start a fetch.
        /// </summary>
        private readonly object _loadingLock = new object();
        private readonly INoteService _noteService;
        private readonly IDateTimeProvider _dateTimeProvider;
        private readonly ICultureInfoProvider _cultureInfoProvider;

        /// <summary>
        /// The last page index returned by the server; 0 before the first page.
        /// </summary>
        private int _pageIndex;
        /// <summary>
        /// -1 means unknown, which HasMorePages treats as more to load; 0 from the server means no
        /// results.
        /// </summary>
        private int _totalItems = -1;
        private int _totalPages = -1;
        private bool _loading;
        private int _newNotesCount;
        private SortedByTypeEnum _sortedByType = SortedByTypeEnum.DateCreated;

        /// <summary>
        /// A new order takes effect on the next Load.
        /// </summary>
        public SortedByTypeEnum SortedByType
        {
            get => _sortedByType;
            set
            {
                if (_sortedByType == value)
                {
                    return;
                }

                _sortedByType = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Follows SortedByType, e.g. DateCreated reads "Sorted by latest note".
        /// </summary>
        public string SortedByButtonText => SortedByType == SortedByTypeEnum.Date
            ? "Sorted by appointment date"
            : "Sorted by latest note";

        /// <summary>
        /// Used on the next Load; empty means no search.
        /// </summary>
        public string SearchString { get; set; } = string.Empty;

        public int NewNotesCount
        {
            get => _newNotesCount;
            private set
            {
                if (_newNotesCount == value)
                {
                    return;
                }

                _newNotesCount = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// With 3 unread notes this reads "New notes: 3".
        /// </summary>
        public string SectionHeaderText => NewNotesCount == 0
            ? "No new notes"
            : $"New notes: {NewNotesCount}";

        /// <summary>
        /// Page 0 means nothing has loaded yet, and a total of 0 ends paging.
        /// </summary>
        public bool HasMorePages =>
            (_pageIndex == 0 || _pageIndex < _totalPages) && _totalItems != 0;

        public NotifiableList<AllNotesItemModel> AllNotes { get; } = new NotifiableList<AllNotesItemModel>();

        /// <summary>
        /// Raised on the main thread when someone adds a note while this view model is active.
        /// </summary>
        public event EventHandler NewNoteAdded;

        public AllNotesViewModel(
            ICallFlowService callFlowService,
            IValidationContainer validationContainer,
            IDialogStorage dialogs,
            IUserService userService,
            IUpdatesService updatesService,
            IProcessStorage processStorage,
            IAppCallStateManager appCallStateManager,
            IConnectionController connectionController,
            IUserServiceAuthController userServiceAuthController,
            INoteService noteService,
            IDateTimeProvider dateTimeProvider,
            ICultureInfoProvider cultureInfoProvider)
            : base(callFlowService, validationContainer, dialogs, userService, updatesService, processStorage,
                appCallStateManager, connectionController, userServiceAuthController)
        {
            _noteService = noteService;
            _dateTimeProvider = dateTimeProvider;
            _cultureInfoProvider = cultureInfoProvider;
        }

        public override void Activate()
        {
            if (IsActivated)
            {
                return;
            }

            UpdatesService.NewNoteCreated += UpdatesServiceOnNewNoteCreated;
            base.Activate();
        }

        public override void Deactivate()
        {
            UpdatesService.NewNoteCreated -= UpdatesServiceOnNewNoteCreated;
            base.Deactivate();
        }

        /// <summary>
        /// Loads the first page again with the current sort and search.
        /// </summary>
        public override async Task Load()
        {
            await base.Load();

            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return;
            }

            lock (_dataLock)
            {
                // Index 0 makes HasMorePages true, so the call below starts again from page 1.
                _pageIndex = 0;
                _totalPages = -1;
                _totalItems = -1;
            }

            await LoadNextItems();
        }

        public async Task LoadNextItems()
        {
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return;
            }

            // Checked before the loading flag is taken, so an exhausted list costs no server call.
            if (!HasMorePages)
            {
                return;
            }

            lock (_loadingLock)
            {
                // A call made while a fetch is in flight returns at once without fetching.
                if (_loading)
                {
                    return;
                }

                _loading = true;
            }

            ValidationContainer.Clear();

            // Pages are 1-based on the server, so the next page is the current index plus one.
            var result = await _noteService.GetAllNotes(PageSize, _pageIndex + 1, SortedByType.ToString(), SearchString);
            if (result != null)
            {
                lock (_dataLock)
                {
                    _totalItems = result.TotalItems;
                    _totalPages = result.TotalPages;
                    // The index comes from the server's answer, so the next call asks for the page
                    // after the one actually returned.
                    _pageIndex = result.PageIndex;

                    // Null items still update the counters but leave the list as it is.
                    if (result.Items != null)
                    {
                        var items = result.Items.Select(x => new AllNotesItemModel(x, _dateTimeProvider, _cultureInfoProvider));
                        // Page 1 replaces the list; later pages are appended.
                        if (_pageIndex == 1)
                        {
                            AllNotes.Reset(items);
                        }
                        else
                        {
                            AllNotes.AddRange(items);
                        }
                    }
                }

                // Each page carries the unread total, so the header stays current while paging.
                NewNotesCount = result.TotalNewNotes;
                // HasMorePages is computed, so its change is announced by hand once the counters
                // move.
                OnPropertyChanged(nameof(HasMorePages));
            }

            // Also cleared when the result is null, so a failed fetch does not block later calls.
            _loading = false;
        }

        private void UpdatesServiceOnNewNoteCreated(object sender, NoteModel e)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Raised on the main thread, before the count is fetched.
                NewNoteAdded?.Invoke(this, EventArgs.Empty);

                var newNotesCount = await _noteService.GetNewNotesCount();
                // A null reply keeps the previous count.
                if (newNotesCount != null)
                {
                    NewNotesCount = newNotesCount.TotalNewNotes;
                }
            });
        }
    }
}
