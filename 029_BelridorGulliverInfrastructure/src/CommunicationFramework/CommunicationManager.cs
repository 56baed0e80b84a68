/*
 * Holds one process-wide communication manager that ties together the network topology, the
 * communication policy and a reactor, and defines the values used in message headers. Initialize
 * creates it once and refuses a second call; ReInitialize disposes and replaces any existing one;
 * DeInitialize only drops references. The reactor is not passed in and stays null until set
 * through the Reactor property. Disposing releases the reactor, when it is a ReactorManager, and
 * the topology.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Reactor;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework
{
    public class CommunicationManager : IDisposable
    {
        #region Public Static methods

        public static CommunicationManager Initialize(NetworkTopology topology, CommunicationPolicy policy)
        {
            // Throws a localized InvalidOperationException if a manager already exists;
            // ReInitialize is the way to replace one.
            if (instance != null)
            {
                throw new InvalidOperationException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CommunicationManager_Initialize_AlreadyInitialized));
            }

            instance = new CommunicationManager(topology, policy);

            return instance;
        }

        public static CommunicationManager ReInitialize(NetworkTopology topology, CommunicationPolicy policy)
        {
            if (instance != null)
            {
                // Dispose runs first so the old reactor and topology are released before
                // DeInitialize clears the references to them.
                instance.Dispose();
                DeInitialize();
            }

            instance = new CommunicationManager(topology, policy);

            return instance;
        }

        /// <summary>
        /// Clears the fields and the static instance without disposing anything; Instance returns
        /// null afterwards.
        /// </summary>
        public static void DeInitialize()
        {
           
            if (instance == null)
            {
                return;
            }
            instance.topology = null;
            instance.policy = null;
            instance.reactor = null;
            instance = null;
        }


        public static CommunicationManager Instance { get { return instance; } }

        #endregion

        #region Public Properties

        public NetworkTopology Topology { get { return topology; } }

        public CommunicationPolicy Policy { get { return policy; } }

        public IReactor Reactor { get { return reactor; } set { reactor = value; } }

        #endregion

        #region enum  via sets

        public enum MagicNumber { Unknown = 0, Byte1 = 0x4c, Byte2 = 0x45, Byte3 = 0x49 };

        public enum MessageType { Command = 0x00, Acknowledgement = 0x01, Response = 0x02, Event = 0x03, Control = 0x04, Telemetry = 0x05, Unknown = 0x06, StateRequest = 0x08, StateAck = 0x09, MulticastStateRequest = 0x0A, MulticastStateAck = 0x0B, ActiveStateRequest = 0x0C, REQUEST = 0x0E, ERROR = 0x0F };

        /// <summary>
        /// Values step by 0x20 from 0x00 to 0xE0, so they occupy only the top three bits, the bits
        /// kept by CommunicationManagerTypeVersionMask.Version.
        /// </summary>
        public enum VersionNumber { Version1 = 0x00, Version2 = 0x20, Version3 = 0x40, Version4 = 0x60, Version5 = 0x80, Version6 = 0xA0, Version7 = 0xC0, Version8 = 0xE0, Version0 = 0x00 };

        public enum MessageAttempt { Original = 0x00, Resend = 0x08 };

        public enum ReceiverProcessing { NoAcknowledgements = 0x00, Normal = 0x10 };

        #endregion

        // conditional on MessageType
        public static bool IsMessageIdTracked(MessageType msgType)
        {
            // Only Command and Event messages have tracked ids; the other four message types
            // return false.
            return MessageType.Command == msgType || MessageType.Event == msgType;
        }

        #region  Disposable Pattern
        public void Dispose()
        {
            Dispose(true);
            // Use SupressFinalize in case a subclass
            // of this type implements a finalizer.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes repeated calls do nothing.
            if (!disposed)
            {
                if (disposing)
                {
                    // Dispose of all managed resources.
                    if (Reactor != null && Reactor is Infrastructure.CommunicationFramework.Reactor.ReactorManager)
                    {
                        ((Reactor.ReactorManager)Reactor).Dispose();
                    }
                    if (Topology != null)
                    {
                        Topology.Dispose();
                    }
                }
                // Indicate that the instance has been disposed.
                disposed = true;
            }
        }
        #endregion

        #region Private methods

        private CommunicationManager(NetworkTopology topology, CommunicationPolicy policy)
        {
            this.topology = topology;
            this.policy = policy;
        }

        #endregion

        #region Private data members

        /// <summary>
        /// Shared by all the static methods; null before Initialize and after DeInitialize.
        /// </summary>
        static CommunicationManager instance;

        NetworkTopology topology;
        CommunicationPolicy policy;
        IReactor reactor;

        // Track whether Dispose has been called.
        private bool disposed = false;
        #endregion
    }
}
