/*
 * Reads and sends appointment notes through the REST client on background tasks. The read methods
 * return null when the user is signed out or when the ApiResult processor rejects the response.
 * GetAppointmentNotes pages through one appointment's notes, which the server returns newest
 * first, and flips each page for display. GetAllNotes pages across all notes with a sort column
 * and search text chosen by the caller. GetNewNotesCount returns the server's count model.
 * SendNote posts a note and discards the outcome.
 */
using TORRINOR.Mobile.Domain.Api.Interfaces;
using TORRINOR.Mobile.Domain.Api.Models;
using TORRINOR.Mobile.Domain.Models.Note;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.RESTClient.Models;
using System;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services
{
    public class NoteService : INoteService
    {
        private readonly IValidationContainer _validationContainer;
        private readonly IApiModelProcessor _apiModelProcessor;
        private readonly IUserService _userService;
        private readonly IRestService _restService;

        public NoteService(
            IValidationContainer validationContainer,
            IApiModelProcessor apiModelProcessor,
            IUserService userService,
            IRestService restService
            )
        {
            _apiModelProcessor = apiModelProcessor;
            _validationContainer = validationContainer;
            _userService = userService;
            _restService = restService;
        }

        public Task<AppointmentNotesModel> GetAppointmentNotes(int appointmentId, int pageSize, int pageIndex)
        {
            return Task.Factory.StartNew(() =>
            {
                if (!_userService.IsAuthenticated)
                {
                    return null;
                }

                // The server is asked for DateCreated descending, so the first page holds the
                // newest pageSize notes, which the reversal below then lists oldest first. For
                // example, with pageSize 20 and notes numbered 1 to 50 by date, the first page
                // arrives as 50 down to 31 and is returned as 31 up to 50.
                ApiResult<AppointmentNotesModel> apiModel = this._restService.GetAppointmentNotes(appointmentId, new QueryModel()
                {
                    PageSize = pageSize,
                    PageIndex = pageIndex,
                    SortBy = "DateCreated",
                    SortDirection = SortDirectionEnum.Descending
                });
                if (this._apiModelProcessor.Process(apiModel))
                {
                    // When Data or Items is null the reversal is skipped without error, and Data
                    // is still returned.
                    apiModel.Data?.Items?.Reverse(); //reverse items to show ascending order
                    return apiModel.Data;
                }

                return null;
            });
        }

        public Task<AllNotesModel> GetAllNotes(int pageSize, int pageIndex, string sortBy, string searchString)
        {
            return Task.Factory.StartNew(() =>
            {
                if (!_userService.IsAuthenticated)
                {
                    return null;
                }

                // Only the sort direction is fixed here. sortBy and searchString pass through
                // unchanged, including null.
                ApiResult<AllNotesModel> apiModel = this._restService.GetAllNotes(new QueryModel()
                {
                    PageSize = pageSize,
                    PageIndex = pageIndex,
                    SortBy = sortBy,
                    SearchString = searchString,
                    SortDirection = SortDirectionEnum.Descending
                });
                if (this._apiModelProcessor.Process(apiModel))
                {
                    return apiModel.Data;
                }

                return null;
            });
        }

        public Task<NewNotesCountModel> GetNewNotesCount()
        {
            return Task.Factory.StartNew(() =>
            {
                if (!_userService.IsAuthenticated)
                {
                    return null;
                }

                ApiResult<NewNotesCountModel> apiModel = this._restService.GetNewNotesCount();
                if (this._apiModelProcessor.Process(apiModel))
                {
                    return apiModel.Data;
                }

                return null;
            });
        }

        public Task SendNote(int appointmentId, string note)
        {
            return Task.Factory.StartNew(() =>
            {
                if (!_userService.IsAuthenticated)
                {
                    return;
                }

                ApiResult apiModel = this._restService.SendAppointmentNote(new SendNoteModel()
                {
                    AppointmentId = appointmentId,
                    Note = note
                });
                // The Process result is ignored, so the task completes the same way whether or not
                // the server accepted the note.
                this._apiModelProcessor.Process(apiModel);
            });
        }
    }
}
