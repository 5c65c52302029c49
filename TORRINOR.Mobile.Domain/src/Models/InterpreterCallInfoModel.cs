/*
 * Carries the interpreter side of a call on top of the shared call info: the language pair and
 * service type as ids and names, both device ids and the client's details. It also holds the
 * master company and the chat flag. It has only settable properties and no behaviour.
 */
using TORRINOR.Mobile.Domain.Api.Models.Call;

namespace TORRINOR.Mobile.Domain.Models
{
    public class InterpreterCallInfoModel : CallInfoModelBase
	{
		public string LanguageFromName { get; set; }
		public string LanguageToName { get; set; }
		public string ServiceTypeName { get; set; }
		public int LanguageFromId { get; set; }
		public int LanguageToId { get; set; }
		public int ServiceTypeId { get; set; }
		public string ClientDeviceId { get; set; }
		public string InterpreterDeviceId { get; set; }
		public bool TracksAdded { get; set; }
		public InterlocutorInfoModel ClientInfo { get; set; }
		
		public int? MasterCompanyId { get; set; }
		public string MasterCompanyName { get; set; }

		/// <summary>
		/// Nullable, so a missing value stays distinct from an explicit false.
		/// </summary>
		public bool? CanChat { get; set; }
	}
}
