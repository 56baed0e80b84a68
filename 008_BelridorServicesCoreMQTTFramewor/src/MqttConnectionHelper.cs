/*
 * Performs the session handshake on top of the client. It publishes a connect envelope and blocks
 * until one of three things happens: a connected or failure reply arrives through
 * MqttResponseReceived, the timeout passes, or the token is cancelled. It listens only between
 * construction and Dispose.
 */
using System;
using System.Threading;

namespace Belridor.Services.Core.MQTTFramework
{
    class MqttConnectionHelper : IDisposable
    {
        private readonly IMqttCommunicationClient communicationClient;
        /// <summary>
        /// Set only by a connected reply; Connect returns it.
        /// </summary>
        private bool isConnected;
        private readonly ManualResetEventSlim connectionResponseWaitHandle = new ManualResetEventSlim(false);
        private bool disposed;

        internal MqttConnectionHelper(IMqttCommunicationClient communicationClient)
        {
            this.communicationClient = communicationClient;
            // Attached on construction and detached on Dispose; the owner wraps the helper in a
            // using block.
            this.communicationClient.MqttResponseReceived += MqttCommunicationClient_MqttResponseReceived;
        }

        internal bool Connect(string sessionId, int timeout, CancellationToken cancellationToken)
        {
            // If publishing fails, returns false at once without waiting.
            if (communicationClient.Publish(WrapDecorator.DecorateRequest(sessionId, MessageType.Connect)))
            {
                // The boolean from Wait is ignored, so a timeout leaves isConnected false; a
                // cancelled token makes Wait throw OperationCanceledException.
                connectionResponseWaitHandle.Wait(timeout, cancellationToken);
            }

            return isConnected;
        }

        #region Destructor & Dispose

        /// <summary>
        /// Finalizes an instance of the MqttConnectionHelper class.
        /// </summary>
        ~MqttConnectionHelper()
        {
            Dispose(false);
        }

        /// <summary>
        /// Disposes the resources being used by the class.
        /// </summary>
        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);

            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Internal method to Dispose.
        /// </summary>
        /// <param name="disposing">True to dispose</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed && disposing)
            {
                this.communicationClient.MqttResponseReceived -= MqttCommunicationClient_MqttResponseReceived;
            }

            this.disposed = true;
        }

        #endregion

        private void MqttCommunicationClient_MqttResponseReceived(object sender, MqttResponseEventArgs e)
        {
            if(e != null && e.Response != null && !string.IsNullOrEmpty(e.Response.MessageType))
            {
                // Case-sensitive match against the connected message type.
                if (e.Response.MessageType.Equals(MessageType.Connected))
                {
                    isConnected = true;
                    connectionResponseWaitHandle.Set();
                }
                else if (e.Response.MessageType.IsConnectionFailed())
                {
                    // Failure replies end the wait early while isConnected stays false, so Connect
                    // returns false without using the full timeout.
                    connectionResponseWaitHandle.Set();
                }
            }
        }
    }
}
