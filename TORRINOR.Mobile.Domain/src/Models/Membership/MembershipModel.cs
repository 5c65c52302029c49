/*
 * Turns one company membership from the API into a model keyed by the company account. It copies
 * the DTO's ids, names, image keys and call-recording setting. It keeps the image store service so
 * it can build the master company's image URL when asked.
 */
using TORRINOR.Mobile.Domain.Api.Models.Membership;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Domain.Models.Membership
{
	public class MembershipModel : IEntity<int>
	{
		private readonly IImageStoreInfoService _imageStoreInfoService;

		/// <summary>
		/// The entity key is the company account id, so two memberships of the same company share
		/// an Id.
		/// </summary>
		public int Id => CompanyAccountId;

		public int CompanyAccountId { get; }
		public int? MasterCompanyAccountId { get; }

		public string CompanyImageKey { get; }
		public string MasterCompanyImageKey { get; }

		public string CompanyAccountName { get; }
		public string MasterCompanyAccountName { get; }

		/// <summary>
		/// Only IsDefault can be set after construction; every other value is fixed by the
		/// constructor.
		/// </summary>
		public bool IsDefault { get; set; }
		public CallRecordingEnum? CallRecording { get; }

		public MembershipModel(MembershipDTO membership,
		                       IImageStoreInfoService imageStoreInfoService)
		{
			CompanyAccountId = membership.CompanyAccountId;
			MasterCompanyAccountId = membership.MasterCompanyAccountId;
			CompanyImageKey = membership.CompanyImageKey;
			MasterCompanyImageKey = membership.MasterCompanyImageKey;
			CompanyAccountName = membership.CompanyAccountName;
			MasterCompanyAccountName = membership.MasterCompanyAccountName;
			IsDefault = membership.IsDefault;
			// A cast to an enum does not check its range, so a number that matches no defined
			// member is stored as it is.
			CallRecording = (CallRecordingEnum) membership.CallRecording;

			_imageStoreInfoService = imageStoreInfoService;
		}

		/// <summary>
		/// The default size here is 128, whereas the expense models default to 64. The key resolves
		/// against ProfileImage store info.
		/// </summary>
		public ImageUrl MasterCompanyImageUrl(int requestedSize = 128)
		{
			return new ImageUrl(MasterCompanyImageKey,
			                    requestedSize,
			                    _imageStoreInfoService.GetImageStoreInfo(File.FileStorageFileTypeEnum.ProfileImage));
		}

		public override string ToString()
		{
			// Gives "Parent > Branch"; a null master name concatenates as empty, giving " >
			// Branch".
			return MasterCompanyAccountName + " > " + CompanyAccountName;
		}
	}
}
