/*
 * Base for commands aimed at configuration properties of one object, described by a multi-property
 * value. The base payload writes the object id, the object type and the number of entries in the
 * property map; derived commands add what follows. No reply is expected, and a non-null reply
 * buffer is treated as an invalid reply.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action
{
    public abstract class ConfigPropertyCommand : Command
    {
        MultiPropertyMonitorValue multiPropertyMonitorValue;

        protected ConfigPropertyCommand(MultiPropertyMonitorValue multiPropertyMonitorValue, CancellationToken cancellationToken = new CancellationToken()) :
            base(cancellationToken)
        {
            this.multiPropertyMonitorValue = multiPropertyMonitorValue;
        }

        public MultiPropertyMonitorValue MultiPropertyMonitorValue
        {
            get { return multiPropertyMonitorValue; }
            // The value can be replaced after construction; MarshalPayload reads whatever is set
            // at the time it runs.
            set { multiPropertyMonitorValue = value; }
        }

        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer != null)
            {
                writer.Write(multiPropertyMonitorValue.ObjectId);
                writer.Write((UInt16)multiPropertyMonitorValue.ObjectType);
                // The entry count goes out as one byte. A null writer writes nothing and raises no
                // error.
                writer.Write((byte)multiPropertyMonitorValue.PropertyMap.Count);                
            }
        }

        [ExcludeFromCodeCoverage]
        public override Object UnmarshalResponse(CLBuffer buffer) // no response expected
        {
            // Any reply buffer at all raises InvalidReplyException; only a null buffer is
            // accepted.
            if (buffer != null)
            {
                throw new InvalidReplyException((I18NStringKey)17832);
            }
            return null;
        }
    }

}
