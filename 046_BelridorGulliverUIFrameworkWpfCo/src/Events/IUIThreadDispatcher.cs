/*
 * Queues an action on the UI thread at a priority and returns the pending operation.
 */
using System;
using System.Windows.Threading;

namespace Belridor.Gulliver.UIFramework.WpfCore.Events
{
	public interface IUIThreadDispatcher
	{
		DispatcherOperation RunOnUIThreadAsync(Action action, DispatcherPriority priority, object[] args);
	}
}
