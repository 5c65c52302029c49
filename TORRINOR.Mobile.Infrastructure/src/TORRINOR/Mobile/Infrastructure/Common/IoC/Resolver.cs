/*
 * IResolver that forwards every call to IoCHelper's current root scope.
 */
namespace TORRINOR.Mobile.Infrastructure.Common.IoC
{
    public class Resolver : IResolver
    {
        public T Resolve<T>()
        {
            return IoCHelper.Resolve<T>();
        }
    }
}
