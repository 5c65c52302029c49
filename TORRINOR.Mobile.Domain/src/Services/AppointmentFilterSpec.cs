/*
 * Filters appointments by state and interpreter status through a specification expression that
 * keeps the two arrays it is given.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using TORRINOR.Mobile.Domain.Models.Appointment;
using TORRINOR.Mobile.Infrastructure.DataAccess.Specifications;

namespace TORRINOR.Mobile.Domain.Services
{
    public class AppointmentFilterSpec : SpecificationBase<Appointment>
    {
        private readonly AppointmentStateEnum[] _states;
        private readonly AppointmentInterpreterStatusEnum[] _statuses;

        /// <summary>
        /// Appointments without an interpreter status never match, and an empty array for either
        /// argument makes every appointment fail the filter.
        /// </summary>
        public AppointmentFilterSpec(AppointmentStateEnum[] states, AppointmentInterpreterStatusEnum[] statuses)
        {
            _states = states;
            _statuses = statuses;
        }

        /// <summary>
        /// Matches an appointment in one of the states whose interpreter status is one of the
        /// statuses.
        /// </summary>
        public override Expression<Func<Appointment, bool>> SpecExpression =>
            x => _states.Contains((AppointmentStateEnum)x.AppointmentStateId) &&
                 x.AppointmentInterpreterStatusId.HasValue &&
                 _statuses.Contains((AppointmentInterpreterStatusEnum)x.AppointmentInterpreterStatusId.Value);
    }
}
