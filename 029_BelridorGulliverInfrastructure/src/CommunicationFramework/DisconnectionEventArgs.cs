/*
 * Event data for a disconnection, carrying no fields.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework
{
    public class DisconnectionEventArgs : EventArgs
    {
        public DisconnectionEventArgs()
        {
        }
    }
}
