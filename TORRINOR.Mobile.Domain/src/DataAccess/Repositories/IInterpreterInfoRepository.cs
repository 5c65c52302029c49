/*
 * Int-keyed repository of InterpreterInfo that adds a GetOrCreate method taking no key.
 */
using TORRINOR.Mobile.Domain.Models.Account;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Domain.DataAccess.Repositories
{
    public interface IInterpreterInfoRepository : IRepository<int, InterpreterInfo>
    {
        InterpreterInfo GetOrCreate();
    }
}
