/*
 * AddObserver takes an IReactorObserver, whose HandleReactorDispose method is the callback the
 * reactor uses when it closes.
 */
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Reactor
{
    public interface IObservableReactor
    {
        /// <summary>
        /// Reactor objects use this to add an observer
        /// so that the reactor knows to notify them upon reactor
        /// disposal.
        /// </summary>
        void AddObserver(IReactorObserver o);
    }
}
