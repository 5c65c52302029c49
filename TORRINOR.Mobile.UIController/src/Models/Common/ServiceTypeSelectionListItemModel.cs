/*
 * Wraps a ServiceType as a selection list item, valued by its code and shown by its name; Equals
 * compares both code and name.
 */
using System;

using TORRINOR.Mobile.Domain.Models;

namespace TORRINOR.Mobile.UIController.Models.Common
{
    public class ServiceTypeSelectionListItemModel : SelectionListItemModel, IEquatable<ServiceTypeSelectionListItemModel>
    {
        public ServiceType ServiceType { get; private set; }

        public override string Value => ServiceType.Code;
        public override string Text => ServiceType.Name;

        public ServiceTypeSelectionListItemModel(ServiceType serviceType)
        {
            // A null service type is rejected here because Value and Text dereference ServiceType
            // on every read.
            ServiceType = serviceType ?? throw new ArgumentNullException(nameof(serviceType));
        }

        public bool Equals(ServiceTypeSelectionListItemModel other)
        {
            return other != null && other.ServiceType.Code == ServiceType.Code && other.ServiceType.Name == ServiceType.Name;
        }
    }
}
