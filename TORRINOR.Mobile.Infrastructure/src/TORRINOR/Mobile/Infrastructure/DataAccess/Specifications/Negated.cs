/*
 * Inverts a specification, producing one whose expression is true exactly when the inner one is
 * false.
 */
using System;
using System.Linq.Expressions;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Infrastructure.DataAccess.Specifications
{
    public class Negated<T> : SpecificationBase<T>
    {
        private readonly ISpecification<T> _inner;

        public Negated(ISpecification<T> inner)
        {
            _inner = inner;
        }

        public override Expression<Func<T, bool>> SpecExpression
        {
            get
            {
                ParameterExpression paramExpr = Expression.Parameter(typeof(T), "obj");
                // Wraps the inner expression in Not, so a spec matching x>5 becomes one that
                // matches 3 and rejects 7; each read builds a fresh tree.
                Expression<Func<T, bool>> exprBody = Expression.Lambda<Func<T, bool>>(
                    Expression.Not(
                        Expression.Invoke(_inner.SpecExpression, paramExpr)),
                    paramExpr);
                return exprBody;
            }
        }
    }
}
