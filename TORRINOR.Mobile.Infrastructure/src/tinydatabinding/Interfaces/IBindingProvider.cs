/*
 * Builds binding node trees under a central node and can set up their change subscriptions while
 * building them.
 */
using System.Collections.Generic;
using tinydatabinding.Core.Base;

namespace tinydatabinding.Interfaces
{
	public interface IBindingProvider
	{
		#region public

		IEnumerable<BindingNodeBase> GetBindingNodes(BindingNodeBase centralNode, bool initSubscribtions);

		#endregion
	}
}
