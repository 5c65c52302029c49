/*
 * Lifecycle of a binding: Init starts it and Destroy tears it down.
 */
namespace tinydatabinding.Interfaces
{
	public interface IBinding
	{
		#region public

		void Init();

		void Destroy();

		#endregion
	}
}
