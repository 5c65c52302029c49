/*
 * A disposable manager that base activities attach to and detach from.
 */
using System;

namespace TORRINOR.Mobile.Android.Screens.Base
{
    public interface IAppCallStateScreenManager : IDisposable
    {
        void Attach(BaseActivity screen);

        void Detach(BaseActivity screen);
    }
}
