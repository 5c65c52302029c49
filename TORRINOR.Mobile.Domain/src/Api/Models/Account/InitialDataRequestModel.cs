/*
 * Groups an app instance id, account type, device info and user account id into one request object
 * with no behavior.
 */
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Account;

namespace TORRINOR.Mobile.Domain.Api.Models.Account
{
    public class InitialDataRequestModel
    {
        public string AppInstanceId { get; set; }
        public AccountTypeEnum AccountTypeId { get; set; }
        public DeviceInfoModel DeviceInfo { get; set; }
        public int UserAccountId { get; set; }        
    }
}
