/*
 * Turns enum values into short display text for the UI. A generic path reads a [Description]
 * attribute through reflection and falls back to a display name built from the value's name.
 * Hand-written switch overloads for specific domain enums return fixed lowercase labels, or
 * "unknown" when nothing matches. These overloads share no state, and each stands alone.
 */
using System;
using System.ComponentModel;
using TORRINOR.Mobile.Domain.Models.Account;
using TORRINOR.Mobile.Infrastructure.Common.Helpers;

namespace TORRINOR.Mobile.Domain.Models
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Looks up the enum member by name and returns the Description of the first [Description]
        /// attribute declared on it, ignoring inherited ones; with no such attribute it returns
        /// GetDisplayName.
        /// </summary>
        public static string Description(this Enum value)
        {
            // A null Enum reference returns an empty string, not null.
            if (value == null)
            {
                return string.Empty;
            }

            var type = value.GetType();
            string name = Enum.GetName(type, value);
            // GetMember takes the name from Enum.GetName, which is null for a value that matches
            // no member, so such a value gets the split display name instead.
            if (name == null)
            {
                return value.GetDisplayName();
            }
            var memInfo = type.GetMember(name);
            // memInfo[0] is the member whose name GetName returned, so the attribute lookup reads
            // that member.
            var descriptionAttributes = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

            return descriptionAttributes.Length == 0 ? value.GetDisplayName() : ((DescriptionAttribute)descriptionAttributes[0])?.Description;
        }

        /// <summary>
        /// Passes the value's ToString text through SplitByCapitalLetters; only a null reference
        /// gives an empty string, so a value type always goes through the split.
        /// </summary>
        public static string GetDisplayName<T>(this T type)
        {
            return type == null ? string.Empty : type.ToString().SplitByCapitalLetters();
        }


        /// <summary>
        /// Any value outside the three listed members falls to the default and reads "unknown".
        /// </summary>
        public static string Description(this GenderToCallEnum enumValue)
        {
            switch (enumValue)
            {
                case GenderToCallEnum.MaleOnly:
                    return "male only";
                case GenderToCallEnum.FemaleOnly:
                    return "female only";
                case GenderToCallEnum.NoPreference:
                    return "no preference";
                default:
                    return "unknown";
            }
        }

        /// <summary>
        /// Each listed reason maps to a fixed lowercase phrase, and an unlisted value reads
        /// "unknown".
        /// </summary>
        public static string Description(this Appointment.AppointmentCancelReasonEnum enumValue)
        {
            switch (enumValue)
            {
                case Appointment.AppointmentCancelReasonEnum.Emergency:
                    return "emergency";
				case Appointment.AppointmentCancelReasonEnum.NotNecessary:
					return "not necessary now";
				case Appointment.AppointmentCancelReasonEnum.NotShow:
					return "did not show";
				case Appointment.AppointmentCancelReasonEnum.MadeInError:
					return "appointment made in error";
				case Appointment.AppointmentCancelReasonEnum.Other:
					return "other";
				case Appointment.AppointmentCancelReasonEnum.TimePassed:
					return "time passed";
				default:
                    return "unknown";
            }
        }

        /// <summary>
        /// The switch has no default, so a role that matches no case drops through to the "unknown"
        /// return below. Every admin variant, including both root admins and Administrator,
        /// collapses to the same "Admin" label.
        /// </summary>
        public static string Description(this Account.AccountRoleEnum enumValue)
        {
			switch (enumValue)
			{
				case Account.AccountRoleEnum.CorporateClientAdmin:
					return "Admin";
				case Account.AccountRoleEnum.CorporateClient:
				case Account.AccountRoleEnum.IndependentClient:
					return "Client";
				case Account.AccountRoleEnum.CorporateInterpreterAdmin:
					return "Admin";
				case Account.AccountRoleEnum.CorporateInterpreter:
				case Account.AccountRoleEnum.IndependentInterpreter:
					return "Interpreter";
				case Account.AccountRoleEnum.CorporateClientRootAdmin:
				case Account.AccountRoleEnum.CorporateInterpreterRootAdmin:
				case Account.AccountRoleEnum.Administrator:
					return "Admin";
			}

			return "unknown";
        }

        /// <summary>
        /// Both a null state and an unlisted state give "unknown". Draft and New share the label
        /// "new", so the label alone cannot tell them apart.
        /// </summary>
        public static string Description(this Appointment.AppointmentStateEnum? enumValue)
        {
			if (enumValue.HasValue)
			{
				switch (enumValue.Value)
				{
					case Appointment.AppointmentStateEnum.Draft:
					case Appointment.AppointmentStateEnum.New:
                        return "new";
                    case Appointment.AppointmentStateEnum.InterpretersAssigned:
                        return "broadcasted";
                    case Appointment.AppointmentStateEnum.InterpretersReady:
                        return "confirmation pending";
                    case Appointment.AppointmentStateEnum.Scheduled:
                        return "scheduled";
                    case Appointment.AppointmentStateEnum.InProgress:
                        return "in progress";
                    case Appointment.AppointmentStateEnum.Completed:
                        return "completed";
                    case Appointment.AppointmentStateEnum.Cancelled:
                        return "canceled";
                    case Appointment.AppointmentStateEnum.Archived:
                        return "archived";
                }
			}

			return "unknown";
        }

        /// <summary>
        /// Each "...AndNotificated" status returns the same label as its base status, so Assigned
        /// and AssignedAndNotificated both read "assigned". A null status returns "unknown".
        /// </summary>
        public static string Description(this Appointment.AppointmentInterpreterStatusEnum? enumValue)
        {
            if (enumValue.HasValue)
            {
                switch (enumValue.Value)
                {
                    case Appointment.AppointmentInterpreterStatusEnum.Invited:
                        return "invited";
                    case Appointment.AppointmentInterpreterStatusEnum.Assigned:
                    case Appointment.AppointmentInterpreterStatusEnum.AssignedAndNotificated:
                        return "assigned";
                    case Appointment.AppointmentInterpreterStatusEnum.Confirmed:
                        return "confirmed";
                    case Appointment.AppointmentInterpreterStatusEnum.Scheduled:
                    case Appointment.AppointmentInterpreterStatusEnum.ScheduledAndNotificated:
                        return "scheduled";
                    case Appointment.AppointmentInterpreterStatusEnum.ParticipationCanceled:
						return "canceled participation";
					case Appointment.AppointmentInterpreterStatusEnum.Declined:
                        return "declided";
                    case Appointment.AppointmentInterpreterStatusEnum.Rejected:
                    case Appointment.AppointmentInterpreterStatusEnum.RejectedAndNotificated:
						return "rejected";
                }
            }

            return "unknown";
        }

        /// <summary>
        /// A null priority or an unlisted value returns "unknown".
        /// </summary>
        public static string Description(this Appointment.AppointmentPriorityEnum? enumValue)
        {
            if (enumValue.HasValue)
            {
                switch (enumValue.Value)
                {
					case Appointment.AppointmentPriorityEnum.Emergency:
						return "emergency";
					case Appointment.AppointmentPriorityEnum.Regular:
						return "regular";
					case Appointment.AppointmentPriorityEnum.Rush:
						return "rush";
					case Appointment.AppointmentPriorityEnum.Special:
                        return "special";
                }
            }

            return "unknown";
        }

        /// <summary>
        /// A null preference returns "unknown", the same as a value that matches no case.
        /// </summary>
        public static string Description(this GenderPreferenceEnum? enumValue)
        {
            if(enumValue.HasValue)
            {
				switch (enumValue.Value)
				{
					case GenderPreferenceEnum.FemaleOnly:
						return "female only";
					case GenderPreferenceEnum.FemalePreferred:
						return "female preferred";
					case GenderPreferenceEnum.MaleOnly:
						return "male only";
					case GenderPreferenceEnum.MalePreferred:
						return "male preferred";
					case GenderPreferenceEnum.NoPreference:
						return "no preference";
				}
			}

            return "unknown";
        }

		public static string Description(this GenderEnum? enumValue)
		{
			// Unlike the other nullable overloads, a missing gender returns null rather than
			// "unknown", so callers must handle a null label.
			if (!enumValue.HasValue)
				return null;

			switch (enumValue.Value)
			{
				case GenderEnum.Male:
					return "male";
				case GenderEnum.Female:
					return "female";
				case GenderEnum.Other:
					return "other";
				default:
					return "unknown";
			}
		}
	}
}
