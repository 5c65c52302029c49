/*
 * Base for nodes bound to a named member. BindingNodeBase compares GetMemberName against the names
 * in PropertyChanged events.
 */
namespace tinydatabinding.Core.Base
{
	public abstract class MemberBindingNodeBase : BindingNodeBase
	{
		#region abstract 

		public abstract string GetMemberName();

		#endregion
	}
}
