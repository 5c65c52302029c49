/*
 * The locally stored user record, which sqlite-net maps to the User table. Each complex or enum
 * property is marked [Ignore] and paired with a string property that holds the real column. Enums
 * are written with ToString and read back through DataHelper.UnpackEnum with a fallback value.
 * Language, ServiceType and BrandingSettings are written with Pack and read with Unpack. A null
 * column string skips Unpack and leaves the property null. The class also supplies the
 * authorization token.
 */
using System;
using TORRINOR.Mobile.Infrastructure.DataAccess.Helpers;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.DataAccess.Sqlite.Entities;
using SQLite;
namespace TORRINOR.Mobile.Domain.Models.Account
{
    [Table("User")]
    public class User : EntityBase, IAuthorizationTokenProvider
    {
        [PrimaryKey, AutoIncrement, Column("ID")]
        public override int Id { get; set; }
        public int UserAccountId { get; set; }
        public string AuthorizationToken { get; set; }
        
        [Obsolete("User ImageKey instead")]
        public string ImageUrl { get; set; }
        public string ImageKey { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Not mapped; the DbInterpreterDeviceType string below holds the enum name, or null.
        /// </summary>
        [Ignore]
        public DeviceTypeEnum? InterpreterDeviceType { get; set; }
        [Column("InterpreterDeviceType")]
        public string DbInterpreterDeviceType
        {
            get => InterpreterDeviceType?.ToString();
            // Null in the column gives a null device type; any other string goes through
            // UnpackEnum with Unknown as its fallback.
            set => InterpreterDeviceType = value == null ?
                (DeviceTypeEnum?)null : 
                DataHelper.UnpackEnum<DeviceTypeEnum>(value, DeviceTypeEnum.Unknown);
        }

        public bool? PushNotificationsEnabled { get; set; }


        [Ignore]
        public Language NativeLanguage { get; set; }
        [Column("NativeLanguage")]
        public string DbNativeLanguage
        {
            get => NativeLanguage.Pack();
            set => NativeLanguage = value?.Unpack<Language>();
        }

        [Ignore]
        public ServiceType DefaultServiceType { get; set; }
        [Column("DefaultServiceType")]
        public string DbDefaultServiceType
        {
            get => DefaultServiceType.Pack();
            set => DefaultServiceType = value?.Unpack<ServiceType>();
        }


        [Ignore]
        public GenderToCallEnum LastSelectedGenderToCall { get; set; }
        [Column("LastSelectedGenderToCall")]
        public string DbLastSelectedGenderToCall
        {
            get => LastSelectedGenderToCall.ToString();
            set => LastSelectedGenderToCall = DataHelper.UnpackEnum<GenderToCallEnum>(value, GenderToCallEnum.NoPreference);
        }

        [Ignore]
        public CommunicationTypeEnum LastSelectedOnDemandCommunicationType { get; set; }
        [Column("LastSelectedOnDemandCommunicationType")]
        public string DbLastSelectedOnDemandCommunicationType
        {
            get => LastSelectedOnDemandCommunicationType.ToString();
            set => LastSelectedOnDemandCommunicationType = DataHelper.UnpackEnum<CommunicationTypeEnum>(value, CommunicationTypeEnum.Audio);
        }

        [Ignore] 
        public Language LastSelectedLanguageTo { get; set; }
        /// <summary>
        /// Stored in the LastSelectedLanguageFrom column; changing that name would leave existing
        /// stored values unread.
        /// </summary>
        [Column("LastSelectedLanguageFrom")]
        public string DbLastSelectedLanguageTo
        {
            get => LastSelectedLanguageTo.Pack();
            set => LastSelectedLanguageTo = value?.Unpack<Language>();
        }

        public bool? ForceOnline { get; set; }

        public string PhoneNumber { get; set; }

        public bool IsLocked { get; set; }

        [Ignore]
        public BrandingSettings BrandingSettings { get; set; }
        [Column("BrandingSettings")]
        public string DbBrandingSettings
        {
            get => BrandingSettings.Pack();
            set => BrandingSettings = value?.Unpack<BrandingSettings>();
        }

        [MaxLength(1000)]
        public string OneSignalPlayerId { get; set; }

        [MaxLength(1000)]
        public string RegularNotificationOneSignalPlayerId { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Title and a space are prepended only when Title has non-whitespace text: Title "Dr",
        /// FirstName "A" and LastName "B" give "Dr A B", and a blank Title gives "A B".
        /// </summary>
        public string FullNameWithTitle
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Title))
                {
                    return Title + " " + FullName;
                }
                return FullName;
            }
        }

        /// <summary>
        /// A null part is interpolated as empty, so FirstName "A" with a null LastName gives "A "
        /// with a trailing space.
        /// </summary>
        public string FullName => $"{FirstName} {LastName}";
        
        /// <summary>
        /// New instances start with NoPreference and Audio, the same values used as fallbacks when
        /// those columns are read back.
        /// </summary>
        public User()
        {
            LastSelectedGenderToCall = GenderToCallEnum.NoPreference;
            LastSelectedOnDemandCommunicationType = CommunicationTypeEnum.Audio;
        }
    }
}
