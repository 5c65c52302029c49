/*
 * Combines two specifications into one whose expression is true only when both are, so the
 * combined rule can be evaluated or compiled as a single lambda.
 */
using System;
using System.Linq.Expressions;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Infrastructure.DataAccess.Specifications
{
    public class And<T> : SpecificationBase<T>
    {
        private ISpecification<T> _left;
        private ISpecification<T> _right;

        public And(ISpecification<T> left, ISpecification<T> right)
        {
            _left = left;
            _right = right;
        }

        public override Expression<Func<T, bool>> SpecExpression
        {
            get
            {
                ParameterExpression paramExpr = Expression.Parameter(typeof(T), "obj");
                // Both sides are invoked on one shared parameter, and AndAlso short-circuits: with
                // x>5 and x<10, the value 3 fails the left and never runs the right, while 7
                // passes both.
                Expression<Func<T, bool>> exprBody = Expression.Lambda<Func<T, bool>>(
                    Expression.AndAlso(
                        Expression.Invoke(_left.SpecExpression, paramExpr),
                        Expression.Invoke(_right.SpecExpression, paramExpr)),
                    paramExpr);
                return exprBody;
            }
        }
    }
}
