/*
 * Holds email and password credentials with an app instance id, account type and device info;
 * those last three match the initial data request's fields.
 */
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Account;

namespace TORRINOR.Mobile.Domain.Api.Models.Account
{
    public class SignInRequestModel
    {        
        public string Email { get; set; }
        public string Password { get; set; }
        public string AppInstanceId { get; set; }
        public AccountTypeEnum AccountTypeId { get; set; }
        public DeviceInfoModel DeviceInfo { get; set; }
    }
}
