using System;

namespace TORRINOR.Mobile.Infrastructure.Common.Cache.Interfaces
{
    /// <summary>
    /// Used to provide values to cache with automatic save/cache tools.
    /// </summary>
    /// <typeparam name="T">Type of value to cache.</typeparam>
    public interface ICacheValueProvider<out T>
    {
        /// <summary>
        /// Will be called by cache service when needed.
        /// </summary>
        /// <returns>Value to be provided.</returns>
        T Provide();
    }

    /// <summary>
    /// Provides value to cache by parameter.
    /// </summary>
    /// <typeparam name="TParam">Parameter type.</typeparam>
    /// <typeparam name="TResult">Return value type.</typeparam>
    public interface ICacheValueProvider<in TParam, out TResult>
    {
        /// <summary>
        /// Will be called by cache service when needed.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        /// <returns>Value to be provided.</returns>
        TResult Provide(TParam parameter);
    }

    /// <summary>
    /// Pairs with the providers above. Receive is only called once a value has actually been
    /// stored.
    /// </summary>
    public interface ICacheValueReceiver
    {
        /// <summary>
        /// Used by cache service when value was really provided to cache.
        /// </summary>
        void Receive();
    }
}
