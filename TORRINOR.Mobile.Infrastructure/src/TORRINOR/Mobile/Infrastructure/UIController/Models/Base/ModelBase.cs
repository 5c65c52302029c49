/*
 * Empty subclass of Notifiable that serves as the common model base type.
 */
using TORRINOR.Mobile.Infrastructure.Common.Other;

namespace TORRINOR.Mobile.Infrastructure.UIController.Models.Base
{
    public class ModelBase : Notifiable
    {
    }
}
