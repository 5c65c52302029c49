/*
 * Computes a binding's value from the given target objects.
 */
namespace tinydatabinding.Interfaces
{
	public interface IBindingValueProvider
	{
		#region public

		object CalculateValue(params object[] targets);
		#endregion
	}
}
