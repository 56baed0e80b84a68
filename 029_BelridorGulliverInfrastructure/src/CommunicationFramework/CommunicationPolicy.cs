/*
 * Builds fixed sets of messaging limits and timers: how many resends a message gets, how many
 * outgoing messages are kept and for how long, how long clean-mem and link commands may run, how
 * often resends are requested, and the largest packet size. Only the static factories can create
 * an instance. Each factory makes a fresh object and fills its private fields, so a policy never
 * changes after it is returned. GetDefaultPolicy picks the factory from the protocol type. Both
 * factories read the resend timeout multiply factor from the shared configuration each time they
 * run.
 */
using System;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework
{
    [Serializable]
    public sealed class CommunicationPolicy
    {
        // object properties are immutable
        private ushort maxResendRequests = 0;   // maximum number of resend requests per message
        private ushort maxOutgoingMessagesRetained = 0; // maximum # of outgoing messages retained
        private uint expireOutgoingMsgMilliseconds = 0; // time/interval after which outgoing messages will be termed expired
        private uint expireCleanMemCommandMilliseconds = 0; // expiry time in milliseconds for clean mem results command
        private uint expireLinkCommandMilliseconds = 0; // expiry time in milliseconds for link results command
        private uint requestResendIntervalMilliseconds = 0;  // interval in milliseconds at which resend requests are sent by this services
        private uint awaitingResponseResendIntervalMilliseconds = 0;  // interval in milliseconds at which resend requests are sent by client
        private uint maxPacketSizeInBytes = 0;  // maximum size in bytes of an individual message packet (header + body)
        private uint resendTimeoutMultiplyFactor = 0;
        private bool align;

        /// <summary>
        /// Private, so the factories below are the only way to get an instance; every field keeps
        /// its zero until a factory sets it.
        /// </summary>
        private CommunicationPolicy()
        {
        }

        /* Public members */
        public uint MaxPacketSizeInBytes { get { return maxPacketSizeInBytes; } }

        public ushort MaxResendRequests { get { return maxResendRequests; } }

        public ushort MaxOutgoingMessagesRetained { get { return maxOutgoingMessagesRetained; } }

        public uint ExpireOutgoingMsgMilliseconds { get { return expireOutgoingMsgMilliseconds; } }

        public uint ExpireCleanMemCommandMilliseconds { get { return expireCleanMemCommandMilliseconds; } }

        public uint ExpireLinkCommandMilliseconds { get { return expireLinkCommandMilliseconds; } }

        public uint RequestResendIntervalMilliseconds { get { return requestResendIntervalMilliseconds; } }

        public uint AwaitingResponseResendIntervalMilliseconds { get { return awaitingResponseResendIntervalMilliseconds; } }

        public uint ResendTimeoutMultiplyFactor { get { return resendTimeoutMultiplyFactor; } }

        public bool Align { get { return this.align; } }

        /* Public factory methods */
        public static CommunicationPolicy DefaultPolicy()
        {
            CommunicationPolicy policy = new CommunicationPolicy();

            policy.maxResendRequests = 3;
            policy.maxOutgoingMessagesRetained = 1000;
            policy.expireOutgoingMsgMilliseconds = 2000;
            policy.expireCleanMemCommandMilliseconds = 120000;
            policy.expireLinkCommandMilliseconds = 300000;
            policy.requestResendIntervalMilliseconds = 8000;
            policy.awaitingResponseResendIntervalMilliseconds = 8000;
            // Read from configuration on every call, so policies built before and after a
            // configuration change can carry different factors.
            policy.resendTimeoutMultiplyFactor = GulliverConfiguration.Instance.ResendTimeoutMultiplyFactor;
            policy.maxPacketSizeInBytes = 512;
            policy.align = false;
            
            // For the one product type tested here, the default policy takes the shorter clean-mem
            // and link expiries of RemoteAccessPolicy (25000 and 60000 ms). It also uses a fixed
            // multiply factor of 2 in place of the configured one.
            if (GulliverConfiguration.Instance.ProductType == ProductType.RadioRA2)
            {
                policy.expireCleanMemCommandMilliseconds = 25000;
                policy.expireLinkCommandMilliseconds = 60000;
                policy.resendTimeoutMultiplyFactor = 2;
            }
            return policy;
        }

        /// <summary>
        /// Same values as DefaultPolicy except two expiries: clean-mem is 25000 ms instead of
        /// 120000 ms, and link is 60000 ms instead of 300000 ms. There is no product-type override.
        /// </summary>
        public static CommunicationPolicy RemoteAccessPolicy()
        {
            CommunicationPolicy policy = new CommunicationPolicy();

            policy.maxResendRequests = 3;
            policy.maxOutgoingMessagesRetained = 1000;
            policy.expireOutgoingMsgMilliseconds = 2000;
            policy.expireCleanMemCommandMilliseconds = 25000;
            policy.expireLinkCommandMilliseconds = 60000;
            policy.requestResendIntervalMilliseconds = 8000;
            policy.awaitingResponseResendIntervalMilliseconds = 8000;
            policy.resendTimeoutMultiplyFactor = GulliverConfiguration.Instance.ResendTimeoutMultiplyFactor;
            policy.maxPacketSizeInBytes = 512;
            policy.align = false;
            
            return policy;
        }

        /* Returns the policy matching the given protocol type, or null if there is none */
        public static CommunicationPolicy GetDefaultPolicy(CommunicationProtocolType protocolType)
        {
            // Each call builds a new policy object; any protocol type other than Default or
            // RemoteAccess yields null, so callers must check the result.
            switch (protocolType)
            {
                case CommunicationProtocolType.Default:
                    return DefaultPolicy();

                case CommunicationProtocolType.RemoteAccess:
                    return RemoteAccessPolicy();

                default:
                    return null;
            }
        }
    }
}
