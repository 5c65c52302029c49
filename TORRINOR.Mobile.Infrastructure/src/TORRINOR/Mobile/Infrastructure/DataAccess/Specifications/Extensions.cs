/*
 * Extension methods that wrap specifications in And, Or and Negated so rules chain fluently; for
 * example, a.And(b).Negate() matches whatever fails a or fails b.
 */
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Infrastructure.DataAccess.Specifications
{
    public static class Extensions
    {
        public static ISpecification<T> And<T>(this ISpecification<T> left, ISpecification<T> right)
        {
            return new And<T>(left, right);
        }

        public static ISpecification<T> Or<T>(this ISpecification<T> left, ISpecification<T> right)
        {
            return new Or<T>(left, right);
        }
        
        public static ISpecification<T> Negate<T>(this ISpecification<T> inner)
        {
            return new Negated<T>(inner);
        }
    }
}
