/*
 * Gives every startup and handshake command one fixed operation id and makes each subclass write
 * its own payload.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action
{
    /// <summary>
    /// Command used to handle system initialization and handshaking
    /// </summary>
    public abstract class InitCommand : Command
    {
        protected InitCommand() :
            base()
        {
        }

        /// <summary>
        /// Sealed, so every subclass shares this id and can be told apart only by its payload.
        /// </summary>
        public sealed override UInt16 GetOperationId()
        {
            return 0xFFFC;
        }

        /// <summary>
        /// Declared abstract again, so each handshake command must supply its own payload.
        /// </summary>
        public abstract override void MarshalPayload(GulliverProtocolWriter writer);
    }
}
