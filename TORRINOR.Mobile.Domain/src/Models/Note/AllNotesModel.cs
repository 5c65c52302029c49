/*
 * Adds the count of new notes to a paged result of note blocks.
 */
using TORRINOR.Mobile.Domain.Api.Models;

namespace TORRINOR.Mobile.Domain.Models.Note
{
	public class AllNotesModel : QueryResponseModelBase<AppointmentNotesBlockModel>
	{
		public int TotalNewNotes { get; set; }
	}
}
