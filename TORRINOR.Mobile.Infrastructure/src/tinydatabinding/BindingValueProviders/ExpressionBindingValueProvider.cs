/*
 * Compiles a lambda once at construction and evaluates it on each CalculateValue call.
 */
using System;
using System.Linq.Expressions;
using tinydatabinding.Interfaces;

namespace tinydatabinding.BindingValueProviders
{
	public class ExpressionBindingValueProvider : IBindingValueProvider
	{
		#region private

		private readonly Delegate _compiledFunc;

		#endregion

		#region ctor

		public ExpressionBindingValueProvider(LambdaExpression lambdaExpression)
		{
			// A null lambda fails here, at construction, rather than when a value is calculated.
			_compiledFunc = lambdaExpression.Compile();
		}

		#endregion


		#region IValueCalculator 

		/// <summary>
		/// The targets must match the lambda's parameters in order, count and type. An exception
		/// thrown inside the lambda comes wrapped in a TargetInvocationException.
		/// </summary>
		public object CalculateValue(params object[] targets) => _compiledFunc.DynamicInvoke(targets);

		#endregion
	}
}
