/*
 * Describes the next scheduled call with its appointment, company, time, language pair and service
 * type. It also holds the join status of both sides and the other party's details.
 */
using System;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Domain.Models.ScheduledCall
{
	public class NextScheduledCall : IEntity<int>
	{
		/// <summary>
		/// The entity key mirrors AppointmentId, so changing AppointmentId changes Id.
		/// </summary>
		public int Id => AppointmentId;
		public int AppointmentId { get; set; }
		public string AccountUniqueId { get; set; }
		public string CompanyName { get; set; }
		public DateTime Date { get; set; }
		public ServiceType ServiceType { get; set; }
		public Language LanguageTo { get; set; }
		public Language LanguageFrom { get; set; }
		public TimeSpan Duration { get; set; }
		public bool IsOPI { get; set; }
		public bool IsJoined { get; set; }
		public bool CanJoin { get; set; }
		public bool IsFirstTimeHostJoined { get; set; }
		public int InterlocutorId { get; set; }
		public bool IsInterlocutorJoined { get; set; }
		public string InterlocutorRequiredName { get; set; }
		public bool IsCallPerformed { get; set; }
		public int ClientCompanyId { get; set; }
		public string InterlocutorImageKey { get; set; }
	}
}
