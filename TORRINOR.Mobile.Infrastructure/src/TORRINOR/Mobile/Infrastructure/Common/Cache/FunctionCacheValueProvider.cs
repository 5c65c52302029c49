/*
 * Adapts delegates to the cache provider interfaces. The first class calls a parameterless
 * function, and the second passes its one argument through; both return the delegate's result
 * unchanged.
 */
using System;
using TORRINOR.Mobile.Infrastructure.Common.Cache.Interfaces;

namespace TORRINOR.Mobile.Infrastructure.Common.Cache
{
    public class FunctionCacheValueProvider<T> : ICacheValueProvider<T>
    {
        private readonly Func<T> _provideFunc;

        public FunctionCacheValueProvider(Func<T> provideFunc)
        {
            // The delegate is stored as given, so a null delegate fails only when Provide invokes
            // it.
            this._provideFunc = provideFunc;
        }

        public T Provide()
        {
            return this._provideFunc();
        }
    }

    public class FunctionCacheValueProvider<TParam, TResult> : ICacheValueProvider<TParam, TResult>
    {
        private readonly Func<TParam, TResult> _provideFunc;

        public FunctionCacheValueProvider(Func<TParam, TResult> provideFunc)
        {
            this._provideFunc = provideFunc;
        }

        public TResult Provide(TParam param)
        {
            return this._provideFunc(param);
        }
    }
}
