using System.Collections.Generic;
using tinydatabinding.Interfaces;

namespace tinydatabinding
{
    /// <summary>
    /// Holds bindings so they can be torn down together. It is not synchronized.
    /// </summary>
    public class BindingManager : IBindingManager
    {
        /// <summary>
        /// This add a binding by given <see cref="IBinding" />.
        /// </summary>
        public void AddBinding(IBinding binding)
        {
            _bindings.Add(binding);
        }

        /// <summary>
        /// Cleans all the bindings.
        /// </summary>
        public void Destroy()
        {
            foreach (var binding in _bindings)
            {
                binding.Destroy();
            }

            // Replaced rather than cleared, so after Destroy the manager can take new bindings.
            _bindings = new List<IBinding>();
        }

        private IList<IBinding> _bindings = new List<IBinding>();
    }
}
