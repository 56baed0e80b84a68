/*
 * Base for commands that target one live property of one object, named by a leaf monitor
 * identifier. It writes the shared header of object id, object type and property number. Any reply
 * is treated as invalid.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action
{
    /// <summary>
    /// Command related to a runtime property
    /// </summary>
    public abstract class RuntimePropertyCommand : Command
    {
        private LeafMonitorIdentifier monitorId;

        protected RuntimePropertyCommand(LeafMonitorIdentifier monitorId, CancellationToken cancellationToken = new CancellationToken()) :
            base(cancellationToken)
        {
            this.monitorId = monitorId;
        }

        public LeafMonitorIdentifier MonitorId
        {
            get { return monitorId; }
            // The target can be changed after construction; it is read only when the payload is
            // marshalled.
            set { monitorId = value; }
        }

        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer != null)
            {
                writer.Write(monitorId.ObjectId);
                writer.Write((UInt16)monitorId.ObjectType);
                // Property number zero is left out entirely, which makes the payload one byte
                // shorter. Other numbers go out as a single byte, so they must fit in 0 to 255.
                if (monitorId.PropertyNumber != 0)
                {
                    writer.Write((byte)monitorId.PropertyNumber);
                }
            }
        }

        [ExcludeFromCodeCoverage]
        public override Object UnmarshalResponse(CLBuffer buffer) // no response expected
        {
            // Any non-null reply buffer raises InvalidReplyException.
            if (buffer != null)
            {
                throw new InvalidReplyException((I18N.I18NStringKey)7256);
            }
            return null;
        }
    }


}
