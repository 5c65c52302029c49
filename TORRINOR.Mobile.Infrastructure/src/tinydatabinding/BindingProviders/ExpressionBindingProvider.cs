/*
 * Turns a lambda into a tree of binding nodes that mirrors the member-access chains in its body,
 * such as vm.Child.Name. The constructor records each distinct member access once. GetBindingNodes
 * starts one root per accessed lambda parameter and hangs under each node the accesses made on it.
 * Nodes with children get their current Target evaluated and may subscribe to its change events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using tinydatabinding.Core;
using tinydatabinding.Core.Base;
using tinydatabinding.Interfaces;

namespace tinydatabinding.BindingProviders
{
	public sealed class ExpressionBindingProvider : ExpressionVisitor, IBindingProvider
	{
		#region private	

		private readonly LambdaExpression _lambdaExpression;

		private readonly object[] _parameters;

		/// <summary>
		/// Member accesses from the body, outermost before inner for each chain, because
		/// VisitMember adds a node before visiting what it is accessed on.
		/// </summary>
		private readonly IList<MemberExpression> _expressions;

		#endregion

		#region ctor
		public ExpressionBindingProvider(LambdaExpression lambdaExpression, params Object[] parameters)
		{
			if (lambdaExpression == null)
				throw new ArgumentNullException(nameof(lambdaExpression));

			if (parameters == null)
				throw new ArgumentNullException(nameof(parameters));

			// Parameter objects match lambda parameters by position, so the counts must agree.
			if (lambdaExpression.Parameters.Count != parameters.Length)
				throw new InvalidOperationException("Wrong number of parameters");

			_lambdaExpression = lambdaExpression;
			_parameters = parameters;
			_expressions = new List<MemberExpression>();

			Visit(_lambdaExpression.Body);
		}

		#endregion

		#region IBindingConstructor

		public IEnumerable<BindingNodeBase> GetBindingNodes(BindingNodeBase centralNode, bool initSubscribtions)
		{
			// Roots are the distinct parameters that are accessed directly; a parameter used
			// without a member access gets no node.
			return GetBindingNodes(_expressions
				.Where(x => x.Expression is ParameterExpression)
				.Select(x => x.Expression).Distinct(), centralNode, null, initSubscribtions);
		}
		#endregion

		#region ExpressionVisitor 

		protected override Expression VisitMember(MemberExpression node)
		{
			// A duplicate is skipped only when it is on the same expression instance and names the
			// same member.
			if (!_expressions.Any(x => x.Expression == node.Expression && x.Member == node.Member))
			{
				_expressions.Add(node);
			}

			return base.VisitMember(node);
		}

		#endregion

		#region private


		/// <summary>
		/// Lazy iterator: nodes are built and subscribed only as the caller enumerates, and each
		/// enumeration builds new nodes.
		/// </summary>
		private IEnumerable<BindingNodeBase> GetBindingNodes(IEnumerable<Expression> expressions, BindingNodeBase parent, ParameterExpression parameterExpression, bool initSubscribtions)
		{
			foreach (var expression in expressions)
			{
				BindingNodeBase node;

				if (expression is ParameterExpression)
				{
					node = new ParameterBindingNode();
					parameterExpression = expression as ParameterExpression;
				}
				else if (expression is MemberExpression)
				{
					if (((MemberExpression)expression).Member is PropertyInfo)
						node = new PropertyBindingNode((PropertyInfo)((MemberExpression)expression).Member);
					else if (((MemberExpression)expression).Member is FieldInfo)
						node = new FieldBindingNode((FieldInfo)((MemberExpression)expression).Member);
					else
					{
						throw new NotSupportedException("This expression type is not supported");
					}
				}
				else
				{
					throw new NotSupportedException("This expression type is not supported");
				}

				// Children are matched by expression text. For vm => vm.Child.Name, root vm gets
				// child vm.Child, which gets the leaf vm.Child.Name.
				var children = _expressions.Where(x => x.Expression != null && x.Expression.ToString() == expression.ToString()).ToList();
				if (children.Count > 0)
				{
					// The path is compiled into a lambda of its starting parameter and run on that
					// parameter's object, for example giving the current vm.Child; leaves keep a
					// null Target.
					node.Target = Expression.Lambda(expression, parameterExpression).Compile().DynamicInvoke(GetParameterTarget(parameterExpression));
					node.Children = GetBindingNodes(children, node, parameterExpression, initSubscribtions).ToList();

					// ToList has already built and initialised the children before this node
					// subscribes.
					if (initSubscribtions)
					{
						node.Init();
					}
				}

				node.Parent = parent;

				yield return node;
			}
		}
		#endregion

		#region ExpressionHelpers

		private object GetParameterTarget(ParameterExpression parameterExpression)
		{
			// The parameter's position in the lambda picks the object passed at the same position
			// to the constructor.
			return _parameters[_lambdaExpression.Parameters.IndexOf(parameterExpression)];
		}

		#endregion
	}
}
