/*
 * Base class that raises PropertyChanged for derived classes. When no name is passed,
 * OnPropertyChanged receives the calling member's name, so a property setter can call it without
 * arguments.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;

namespace TORRINOR.Mobile.Infrastructure.Common.Other
{
	public abstract class Notifiable : INotifyPropertyChanged, INotifiable
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
