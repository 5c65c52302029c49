/*
 * Base view model that tracks a lifecycle of activation and destruction and runs validation
 * against an optional container. Activate and Deactivate toggle IsActivated, Destroy ends both,
 * and Validate and IsValid go through ValidationProcessor.
 */
using System.Threading.Tasks;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.Infrastructure.Common.Validation;

namespace TORRINOR.Mobile.Infrastructure.UIController.Models.Base
{
    public class ViewModelBase : ModelBase
    {
        public bool IsActivated { get; private set; }
        public bool IsDestroyed { get; private set; }

        public IValidationContainer ValidationContainer { get; private set; }

        protected ViewModelBase(IValidationContainer validationContainer)
        {
            ValidationContainer = validationContainer;
        }
        
        public virtual void Activate()
        {
            IsActivated = true;
        }

        /// <summary>
        /// The base has nothing to load and returns a completed task, so overrides can await it.
        /// </summary>
        public virtual Task Load()
        {
            return Task.CompletedTask;
        }
        
        public virtual void Deactivate()
        {
            IsActivated = false;
        }

        public virtual void Destroy()
        {
            LogHelper.Call(GetType().Name, nameof(Destroy), null);
            // Destroy goes through Deactivate, so an override of Deactivate also runs on
            // destruction, before IsDestroyed is set.
            Deactivate();
            IsDestroyed = true;
        }

        public bool Validate()
        {
            // With no container there is nothing to collect errors into, so validation passes.
            if (ValidationContainer == null)
            {
                return true;
            }

            // The result is read from the container afterwards and is true only when the container
            // is empty.
            ValidationProcessor.ProcessValidation(this, ValidationContainer, true);
            return ValidationContainer.IsEmpty;
        }

        public bool IsValid()
        {
            return ValidationProcessor.ProcessValidation(this);
        }
    }
}
