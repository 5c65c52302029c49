/*
 * Adapts an Action to ICacheValueReceiver, so a plain delegate can serve as the refresh step a
 * cached method runs when its entry is stale.
 */
using System;
using TORRINOR.Mobile.Infrastructure.Common.Cache.Interfaces;

namespace TORRINOR.Mobile.Infrastructure.Common.Cache
{
    public class FunctionCacheValueReceiver : ICacheValueReceiver
    {
        private readonly Action _receiveFunc;

        public FunctionCacheValueReceiver(Action receiveFunc)
        {
            this._receiveFunc = receiveFunc;
        }

        public void Receive()
        {
            this._receiveFunc();
        }
    }
}
