/*
 * Test commands with fixed operation ids: an abstract base whose id is 0xFFFF, and ping and reset
 * tests with ids 0xFFFD and 0xFFFE, next to the 0xFFFC used by InitCommand. Ping and reset have
 * private constructors, so only code inside each class can create them. Both send an empty payload
 * and reject any reply.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action
{
    public abstract class TestCommand : Command
    {
        protected TestCommand() :
            base()
        {
        }

        /// <summary>
        /// Sealed, so every TestCommand subclass sends the same id and differs only by payload.
        /// </summary>
        public sealed override UInt16 GetOperationId()
        {
            return 0xFFFF;
        }

        public abstract override void MarshalPayload(GulliverProtocolWriter writer);
    }

    /// <summary>
    /// Derives from Command rather than TestCommand, so it can use its own id instead of the sealed
    /// 0xFFFF.
    /// </summary>
    public sealed class PingTest : Command
    {
        private PingTest() :
            base()
        {
        }

        public sealed override UInt16 GetOperationId()
        {
            return 0xFFFD;
        }
        [ExcludeFromCodeCoverage]
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
        }
        [ExcludeFromCodeCoverage]
        public override Object UnmarshalResponse(CLBuffer buffer) // no response expected
        {
            if (buffer != null)
            {
                throw new InvalidReplyException((I18NStringKey)7260);
            }
            return null;
        }
    }

    /// <summary>
    /// Same shape as PingTest; the two differ only by operation id.
    /// </summary>
    public sealed class ResetTest : Command
    {
        private ResetTest() :
            base()
        {
        }

        public sealed override UInt16 GetOperationId()
        {
            return 0xFFFE;
        }
        [ExcludeFromCodeCoverage]
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
        }
        [ExcludeFromCodeCoverage]
        public override Object UnmarshalResponse(CLBuffer buffer) // no response expected
        {
            // A null buffer is the only accepted reply.
            if (buffer != null)
            {
                throw new InvalidReplyException((I18NStringKey)7260);
            }
            return null;
        }
    }
}
