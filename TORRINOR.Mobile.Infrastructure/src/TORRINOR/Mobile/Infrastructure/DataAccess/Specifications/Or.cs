/*
 * Combines two specifications into one whose expression is true when either side is, so the
 * combined rule can be evaluated or compiled as a single lambda.
 */
using System;
using System.Linq.Expressions;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Infrastructure.DataAccess.Specifications
{
    public class Or<T> : SpecificationBase<T>
    {
        private ISpecification<T> _left;
        private ISpecification<T> _right;
        
        public Or(ISpecification<T> left, ISpecification<T> right)
        {
            _left = left;
            _right = right;
        }
        
        public override Expression<Func<T, bool>> SpecExpression
        {
            get
            {
                ParameterExpression paramExpr = Expression.Parameter(typeof(T), "obj");
                // Both sides share one parameter, and OrElse short-circuits: with x<0 or x>10, the
                // value -2 passes the left and skips the right, 5 fails both, and 12 passes only
                // the right.
                Expression<Func<T, bool>> exprBody = Expression.Lambda<Func<T, bool>>(
                    Expression.OrElse(
                        Expression.Invoke(_left.SpecExpression, paramExpr),
                        Expression.Invoke(_right.SpecExpression, paramExpr)),
                    paramExpr);
                return exprBody;
            }
        }
    }
}
