/*
 * Pairs a filter written as an expression tree with a direct in-memory check of one object.
 */
using System;
using System.Linq.Expressions;

namespace TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces
{
	public interface ISpecification<T>
	{
		Expression<Func<T, bool>> SpecExpression { get; }

		bool IsSatisfiedBy(T obj);
	}
}
