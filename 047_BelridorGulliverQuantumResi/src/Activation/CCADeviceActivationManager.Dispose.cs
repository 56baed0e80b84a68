/*
 * Releases the device-heard and discovery handlers that the manager keeps between calls. Dispose
 * and the virtual Dispose(bool) both end in DisposeHandlers, whose two steps can also be called on
 * their own. One step disposes the heard handler and clears the cached processor versions; the
 * other disposes the discovery handler, drops every finished-event listener and empties the shared
 * session table.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Activation
{
    public partial class CCADeviceActivationManager // Dispose
    {
        /// <summary>
        /// Releases the request handlers held by this manager.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the handlers whatever isDisposing is. It can run more than once, because each
        /// step checks its field for null.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            Log.LogInformation("Disposing {ManagerName}", nameof(CCADeviceActivationManager));
            DisposeHandlers();
        }

        public void DisposeHandlers()
        {
            DisposeSubscribeDeviceHeardHandler();
            DisposeDeviceDiscoveryHandler();
        }

        public void DisposeSubscribeDeviceHeardHandler()
        {
            if (subscribeDeviceHeardStatusRequestHandler != null)
            {
                subscribeDeviceHeardStatusRequestHandler.ProcReconnectEvent -= OnProcessorReconnection;
                subscribeDeviceHeardStatusRequestHandler.Dispose();
                subscribeDeviceHeardStatusRequestHandler = null;
            }
            // Clears the cached versions even when no handler existed, so the next entry on a CCA
            // link reads them again.
            processorsLeapVersion.Clear();
        }

        public void DisposeDeviceDiscoveryHandler()
        {
            if (beginUnassociatedDeviceDiscoveryRequestHandler != null)
            {
                beginUnassociatedDeviceDiscoveryRequestHandler.Dispose();
                beginUnassociatedDeviceDiscoveryRequestHandler = null;
            }

            if (UnassociatedDeviceDiscoveryFinishedEvent != null && UnassociatedDeviceDiscoveryFinishedEvent.GetInvocationList() != null)
            {
                // Removing every listener leaves the event null, so callers must subscribe again
                // for the next discovery.
                foreach (Delegate existingHandler in UnassociatedDeviceDiscoveryFinishedEvent.GetInvocationList().ToList())
                {
                    UnassociatedDeviceDiscoveryFinishedEvent -= existingHandler as Action;
                }
            }
            // The table is static, so this also forgets sessions recorded by any other instance.
            discoverySessionHrefWithStatus.Clear();
        }
    }
}
