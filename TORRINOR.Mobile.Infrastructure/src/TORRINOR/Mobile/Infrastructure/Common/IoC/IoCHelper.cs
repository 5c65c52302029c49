/*
 * Static service locator over an Autofac container. Assigning Container disposes the previous root
 * lifetime scope and opens a new one. The untagged Resolve and TryResolve use that scope, so a
 * container must be assigned before they are called. Tagged scopes are created on demand from the
 * container, cached by tag, and live until Unbind disposes them.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Autofac;

namespace TORRINOR.Mobile.Infrastructure.Common.IoC
{
    public static class IoCHelper
    {        
        private static IContainer _container;
        private static ILifetimeScope _scope;

        public static IContainer Container
        {
            get => _container;

            set
            {
                // Assigning the same instance again does nothing, so the current scope and the
                // instances it holds survive.
                if (!ReferenceEquals(_container, value))
                {
                    _container = value;
                    _scope?.Dispose();
                    _scope = _container.BeginLifetimeScope();
                }
            }
        }

        public static void Setup(IoCSetup setup)
        {
            // The container is assigned before LoadAllSingleInstances runs, so that step can
            // already resolve through this class.
            Container = setup.SetupContainer();
            setup.LoadAllSingleInstances();
        }

        public static T Resolve<T>()
        {
            return _scope.Resolve<T>();
        }

        /// <summary>
        /// Returns false with a null instance when the type is not registered, instead of throwing.
        /// </summary>
        public static bool TryResolve<T>(out T instance) where T : class 
        {
            return _scope.TryResolve(out instance);
        }

        /// <summary>
        /// The first call for a tag opens a scope from the root container and caches it. Later
        /// calls with that tag reuse the scope until Unbind.
        /// </summary>
        public static T Resolve<T>(string matchingLifeTimeScope)
        {
           ILifetimeScope lifetimeScope;
            if (_matchingLifeTimeScopes.ContainsKey(matchingLifeTimeScope))
            {
                lifetimeScope = _matchingLifeTimeScopes[matchingLifeTimeScope];
            }
            else
            {
                lifetimeScope = Container.BeginLifetimeScope(matchingLifeTimeScope);
                _matchingLifeTimeScopes[matchingLifeTimeScope] = lifetimeScope;
            }  

            return lifetimeScope.Resolve<T>();
        }

        /// <summary>
        /// Disposes the tag's scope and its disposable instances; the next tagged Resolve opens a
        /// fresh scope. Unknown tags are ignored.
        /// </summary>
        public static void Unbind(string matchingLifeTimeScope)
        {
            if (_matchingLifeTimeScopes.ContainsKey(matchingLifeTimeScope))
            {
                var lifeTimeScope = _matchingLifeTimeScopes[matchingLifeTimeScope];
                lifeTimeScope.Dispose();
                _matchingLifeTimeScopes.Remove(matchingLifeTimeScope);
            }
        }
         private static readonly IDictionary<string, ILifetimeScope> _matchingLifeTimeScopes = new Dictionary<string, ILifetimeScope>();


    }
}
