/*
 * Tracks whether the remote service is reachable, starting as connected, and raises
 * OnConnectionStatusChanged only when the value actually changes; repeated calls with the same
 * value do nothing.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.Debouncer
{
    public class DebouncerServiceMonitor<TRequest, TResponse> : IDebouncerServiceMonitor<TRequest, TResponse>
        where TRequest : IRequest
        where TResponse : IResponse
    {
        private bool isConnected = true;
        public event EventHandler<bool> OnConnectionStatusChanged;

        public void SetConnectedStatus(bool connected)
        {
            if (isConnected == connected)
                return;

            isConnected = connected;
            OnConnectionStatusChanged?.Invoke(this, connected);
        }

        public bool IsConnected => isConnected;
    }
}
