/*
 * Declares obsolete find, get-or-create, create and drop operations for view models, each chosen
 * by its type parameter.
 */
using TORRINOR.Mobile.Infrastructure.UIController.Models.Base;

namespace TORRINOR.Mobile.Android.Helpers
{
    [System.Obsolete]
    public interface IModelManager
    {
        T Find<T>() where T : ViewModelBase;
        T GetOrCreate<T>() where T : ViewModelBase;
        T Create<T>() where T : ViewModelBase;
        T Drop<T>() where T : ViewModelBase;
    }
}
