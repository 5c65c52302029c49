/*
 * Obtains a view model of the requested type from the shared IoC container instead of constructing
 * it directly.
 */
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Base;


namespace TORRINOR.Mobile.UIController.Factories
{
    public static class ModelFactory
    {
        public static TModel Create<TModel>()
            where TModel : ViewModelBase
        {
            return IoCHelper.Resolve<TModel>();
        }
    }
}
