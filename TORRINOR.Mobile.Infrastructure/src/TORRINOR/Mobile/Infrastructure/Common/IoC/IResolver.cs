/*
 * Resolves an instance of the requested type from the dependency container.
 */
namespace TORRINOR.Mobile.Infrastructure.Common.IoC
{
    public interface IResolver
    {
        T Resolve<T>();
    }
}
