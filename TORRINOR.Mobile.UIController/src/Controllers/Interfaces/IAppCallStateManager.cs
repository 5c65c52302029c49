/*
 * Declares the two events shared by the client and interpreter call-state managers.
 */
using System;

namespace TORRINOR.Mobile.UIController.Controllers.Interfaces
{
    public interface IAppCallStateManager
    {
        event EventHandler CallerStateChanged;

        event EventHandler CallCompleted;
    }
} 
