/*
 * Binding node with no behaviour of its own beyond the base class.
 */
using tinydatabinding.Core.Base;

namespace tinydatabinding.Core
{
    internal class ParameterBindingNode : BindingNodeBase
    {
        public override void Destroy()
        {
            base.Destroy();
        }
    }
}
