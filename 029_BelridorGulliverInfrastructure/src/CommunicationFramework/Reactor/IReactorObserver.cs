/*
 * Callback side of the reactor pattern: an observer registers through
 * IObservableReactor.AddObserver in order to receive this call.
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Reactor
{
    public interface IReactorObserver
    {
		/// <summary>
		/// This callback is invoked upon the reactor's Close() method call, indicating
		/// that it is about to be released/unloaded.
		/// </summary>
		void HandleReactorDispose();
    }
}
