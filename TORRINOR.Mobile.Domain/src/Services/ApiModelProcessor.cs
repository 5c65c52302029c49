/*
 * Turns a REST result into a pass/fail flag for callers, copies any server errors into the shared
 * validation container, and raises Unauthorized when the server answered 401.
 */
using System;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.Infrastructure.Common.Validation;
using TORRINOR.Mobile.Infrastructure.RESTClient.Models;

namespace TORRINOR.Mobile.Domain.Services
{
    public class ApiModelProcessor : IApiModelProcessor
    {
        private readonly IValidationContainer _validationContainer;

        public event EventHandler Unauthorized;
        private void OnUnauthorized( )
        {
            Unauthorized?.Invoke( this, EventArgs.Empty );
        }

        public ApiModelProcessor(IValidationContainer validationContainer)
        {
            _validationContainer = validationContainer;
        }

        /// <summary>
        /// Returns true only when the model reports itself valid. Otherwise every message in every
        /// error entry becomes one ValidationMessage keyed by that entry's key, so an entry with
        /// two messages adds two items under its key.
        /// </summary>
        public bool Process(ApiResult model)
        {
            if (model.IsValid())
            {
                return true;
            }
                
            if (model.Errors != null)
            {
                foreach (var error in model.Errors)
                {
                    foreach (var msg in error.Value)
                    {
                        if (error.Key == "Connection")
                        {
                            _validationContainer.Add(new ValidationMessage("Connection", msg));
                        }
                        else
                        {
                            _validationContainer.Add(new ValidationMessage(error.Key, msg));
                        }
                    }
                }
            }

            // This check runs even when Errors is null, so subscribers learn of a 401 whatever the
            // error content.
            if (model.HttpStatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                OnUnauthorized( );
            }

            return false;
        }
    }
}
