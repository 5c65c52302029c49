/*
 * Repository contract for appointments keyed by int; it adds nothing to the generic IRepository.
 */
using TORRINOR.Mobile.Domain.Models.Appointment;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Domain.DataAccess.Repositories
{
    public interface IAppointmentRepository : IRepository<int, Appointment>
    {
    }
}
