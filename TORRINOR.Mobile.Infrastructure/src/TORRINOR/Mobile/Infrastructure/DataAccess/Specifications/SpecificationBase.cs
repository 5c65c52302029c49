/*
 * Base for specifications: subclasses supply an expression, and IsSatisfiedBy runs it, compiled,
 * on the given object.
 */
using System;
using System.Linq.Expressions;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Infrastructure.DataAccess.Specifications
{
    public abstract class SpecificationBase<T> : ISpecification<T>
    {
        public abstract Expression<Func<T, bool>> SpecExpression { get; }

        public bool IsSatisfiedBy(T obj)
        {
            return CompiledExpression(obj);
        }

        private Func<T, bool> _compiledExpression;

        /// <summary>
        /// Compiles SpecExpression once on first use and reuses the delegate; concurrent first
        /// calls may each compile, and the last assignment is kept.
        /// </summary>
        private Func<T, bool> CompiledExpression => _compiledExpression ?? (_compiledExpression = SpecExpression.Compile());
    }
}
