/*
 * Tracks whether the debouncer service is connected to the remote server. SetConnectedStatus
 * changes the state, IsConnected reads it, and OnConnectionStatusChanged hands the new bool to
 * subscribers, so they learn of each change without polling.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.Debouncer
{
    public interface IDebouncerServiceMonitor<TRequest, TResponse>
       where TRequest : IRequest where TResponse : IResponse
    {
        /// <summary>
        /// Indicates the connected status to remote server for the debouncer service.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Triggered when <see cref="IDebouncerServiceMonitor{TRequest, TResponse}"/> connection status to remote server is changed.
        /// True of connected.
        /// False otherwise.
        /// </summary>
        event EventHandler<bool> OnConnectionStatusChanged;

        /// <summary>
        /// Sets the connected status to remote server for the debouncer service.
        /// </summary>
        void SetConnectedStatus(bool connected);
    }
}
