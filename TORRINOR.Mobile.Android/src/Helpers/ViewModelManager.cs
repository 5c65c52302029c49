/*
 * Caches one view model per type, creating it through ModelFactory on the first GetOrCreate.
 * Create returns a new uncached instance, and Drop removes the cached one, calls its Destroy and
 * returns it.
 */
using System;
using System.Collections.Generic;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Base;
using TORRINOR.Mobile.UIController.Factories;

namespace TORRINOR.Mobile.Android.Helpers
{
    [Obsolete]
    public class ViewModelManager : IModelManager
    {
        /// <summary>
        /// Keyed by the requested type T, so the same model asked for under a base type is a
        /// separate entry.
        /// </summary>
        private readonly Dictionary<Type, ViewModelBase> _cachedModels = new Dictionary<Type, ViewModelBase>();

        public T Find<T>() where T : ViewModelBase
        {
            if (_cachedModels.TryGetValue(typeof(T), out var model))
            {
                return (T) model;
            }
            // Null when no model of that type is cached; Find never creates one.
            return null;
        }

        public T GetOrCreate<T>() where T : ViewModelBase
        {
            T model = Find<T>();
            if (model == null)
            {
                model = ModelFactory.Create<T>();
                // Add is safe here because Find just showed the key is absent.
                _cachedModels.Add(typeof(T), model);
            }
            return model;
        }

        public T Create<T>() where T : ViewModelBase
        {
            var model = ModelFactory.Create<T>();
            return model;
        }

        public T Drop<T>() where T : ViewModelBase
        {
            T model = Find<T>();
            if (model != null)
            {
                Type modelType = typeof(T);
                _cachedModels.Remove(modelType);
                // The returned model is already destroyed; callers get it back only to see what
                // was dropped, and null when nothing was cached.
                model.Destroy();
            }
            return model;
        }
    }
}
