/*
 * Holds one appointment note with its author, creation time, text and new flag.
 */
using System;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Domain.Models.Note
{
	public class NoteModel
	{
		public int AppointmentId { get; set; }
		public int NoteId { get; set; }
		public string UserFullName { get; set; }
		public string UserPictureKey { get; set; }
		public DateTime CreatedDate { get; set; }
		public string Note { get; set; }
		public bool IsNew { get; set; }
	}
}
