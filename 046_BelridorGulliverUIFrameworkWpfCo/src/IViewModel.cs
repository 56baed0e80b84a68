/*
 * View model lifecycle: Initialize to start, Destroy to release, and change notification.
 */
using System.ComponentModel;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
	public interface IViewModel : INotifyPropertyChanged
	{
		void Initialize();
		void Destroy();
	}
}
