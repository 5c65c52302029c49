/*
 * Stores Appointment entities in memory through MemoryRepository and serves them as
 * IAppointmentRepository.
 */
using TORRINOR.Mobile.Domain.Models.Appointment;
using TORRINOR.Mobile.Infrastructure.DataAccess.Repositories;
namespace TORRINOR.Mobile.Domain.DataAccess.Repositories
{
    public class AppointmentRepository : MemoryRepository<Appointment>, IAppointmentRepository
    {
    }
}
