/*
 * Entity holding an id and an IsMultiAccount flag, with no behaviour.
 */
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;
namespace TORRINOR.Mobile.Domain.Models.Account
{
    public class InterpreterInfo : IEntity<int>
    {
        public int Id { get; set; }
        public bool IsMultiAccount { get; set; }
    }
}
