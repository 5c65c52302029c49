/*
 * Accepts bindings through AddBinding and offers Destroy for teardown.
 */
namespace tinydatabinding.Interfaces
{
	public interface IBindingManager
	{
		#region public

		void AddBinding(IBinding binding);

		void Destroy();

		#endregion
	}
}
