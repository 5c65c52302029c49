/*
 * Lets a caller raise a property-change notification on an object by naming the property.
 */
namespace TORRINOR.Mobile.Infrastructure.Common.Interfaces
{
    public interface INotifiable
    {
        void OnPropertyChanged(string propertyName);
    }
}
