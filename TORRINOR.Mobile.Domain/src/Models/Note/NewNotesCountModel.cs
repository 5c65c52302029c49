/*
 * Carries the total count of new notes.
 */
namespace TORRINOR.Mobile.Domain.Models.Note
{
	public class NewNotesCountModel
	{
		public int TotalNewNotes { get; set; }
	}
}
