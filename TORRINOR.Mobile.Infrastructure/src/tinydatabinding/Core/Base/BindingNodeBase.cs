/*
 * A node in a binding tree watches its Target for property and collection changes and passes
 * change notices up through Parent. A collection change always propagates. A property change
 * propagates only when a child member node carries that property's name. Destroy tears down the
 * subtree depth-first, and SetValue pushes a value down to every descendant.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using tinydatabinding.Core.Base;
using tinydatabinding.Helpers;
using tinydatabinding.Interfaces;

namespace tinydatabinding.Core.Base
{
	public abstract class BindingNodeBase : IBinding
	{
		/// <summary>
		/// This is the object whose events are watched; ExpressionBindingProvider sets it only on
		/// nodes that have children.
		/// </summary>
		public object Target { get; set; }

		public BindingNodeBase Parent { get; set; }

		public IList<BindingNodeBase> Children { get; set; }

		#region public

		public virtual void Init()
		{
			DebugHelper.CountCall(this, "BindingNodeBase.Init");
			// Handlers are added on each call, so each Init needs a matching Destroy to remove
			// them.
			Subscribe(Target);
		}

		public virtual void Destroy()
		{
			DebugHelper.CountCall(this, "BindingNodeBase.Destroy");

			if (Children != null)
			{
				foreach (var child in Children)
				{
					child.Destroy();
				}
				Children.Clear();
			}

			// This must run before Target is cleared, because handlers can only be removed from
			// the same object.
			Unsubscribe(Target);

			Children = null;
			Parent = null;
			Target = null;
		}


		public virtual void SetValue(object value)
		{
			DebugHelper.CountCall(this, "BindingNodeBase.SetValue");

			// The base class just forwards the value to every child unchanged, so a leaf does
			// nothing here.
			if (Children != null)
			{
				foreach (var child in Children)
				{
					child.SetValue(value);
				}
			}
		}

		#endregion

		protected virtual void OnValueChanged()
		{
			DebugHelper.CountCall(this, "BindingNodeBase.OnValueChanged");

			// This requires a non-null Parent; the notice climbs node by node until an override
			// stops it.
			Parent.OnValueChanged();
		}

		#region handlers
		protected virtual void NccTargetOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
		{
			DebugHelper.CountCall(this, "BindingNodeBase.NccTargetOnCollectionChanged");

			OnValueChanged();
		}

		protected virtual void NpcTargetOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			DebugHelper.CountCall(this, "BindingNodeBase.NpcTargetOnPropertyChanged");

			// Properties the tree does not use are ignored. For example, a change of Age on
			// vm.Child is dropped when the only child is Name.
			if (Children != null && Children.Any(x => x is MemberBindingNodeBase && ((MemberBindingNodeBase)x).GetMemberName() == propertyChangedEventArgs.PropertyName))
				OnValueChanged();
		}
		#endregion

		protected virtual void Unsubscribe(object target)
		{
			DebugHelper.CountCall(this, "BindingNodeBase.Unsubscribe");

			if (target is INotifyPropertyChanged npc)
			{
				npc.PropertyChanged -= NpcTargetOnPropertyChanged;
			}

			if (target is INotifyCollectionChanged ncc)
			{
				ncc.CollectionChanged -= NccTargetOnCollectionChanged;
			}
		}

		protected virtual void Subscribe(object target)
		{
			DebugHelper.CountCall(this, "BindingNodeBase.Subscribe");

			if (target is INotifyPropertyChanged npc)
			{
				npc.PropertyChanged += NpcTargetOnPropertyChanged;
			}

			if (target is INotifyCollectionChanged ncc)
			{
				ncc.CollectionChanged += NccTargetOnCollectionChanged;
			}
		}
	}
}
