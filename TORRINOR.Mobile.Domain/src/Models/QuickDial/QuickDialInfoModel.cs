/*
 * Builds an entity from a quick-dial DTO holding a language pair, a service type, the allowed
 * media and the company account. When the DTO has no service type, it uses the default passed in.
 */
using TORRINOR.Mobile.Domain.Api.Models.QuickDial;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Domain.Models.QuickDial
{
	public class QuickDialInfoModel : IEntity<int>
	{
		public int Id { get; }

		public Language Language1 { get; }
		public Language Language2 { get; }
		public ServiceType ServiceType { get; }
		/// <summary>
		/// The audio and video flags stay settable after construction, while the other values are
		/// fixed.
		/// </summary>
		public bool AudioAllowed { get; set; }
		public bool VideoAllowed { get; set; }
		public int CommunicationType { get; }
		public int CompanyAccountId { get; }

		public QuickDialInfoModel(QuickDialInfoDTO quickDial, ServiceType defaultServiceType)
		{
			Language1 = quickDial.Language1;
			Language2 = quickDial.Language2;
			// The DTO's service type wins, and only a null one takes the default passed in.
			ServiceType = quickDial.ServiceTypeModel ?? defaultServiceType;
			AudioAllowed = quickDial.AudioAllowed;
			VideoAllowed = quickDial.VideoAllowed;
			CommunicationType = quickDial.CommunicationType;
			CompanyAccountId = quickDial.CompanyAccountId;
		}
	}
}
