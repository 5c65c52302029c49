/*
 * Groups the next call and the list of scheduled calls as a single entity with a fixed Id of -1.
 */
using System.Collections.Generic;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Domain.Models.ScheduledCall
{
	public class ScheduledCallData : IEntity<int>
	{
		public int Id => -1;
		public NextScheduledCall NextSheduledCall { get; set; }
		public List<ScheduledCall> ScheduledCalls { get; set; } = new List<ScheduledCall>();
		/// <summary>
		/// Set on its own and not derived from ScheduledCalls, so it need not equal the list's
		/// Count.
		/// </summary>
		public int SheduledCallsCount { get; set; }
	}
}
