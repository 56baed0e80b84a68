/*
 * Builds the request (operation 0x0117) that asks the processor to ping one linked device,
 * addressed by object id and type. The request carries only those two fields, and the processor
 * must answer with no body. A device status keyed by the same id and type is decoded by
 * PingLinkDeviceStatusCommand.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// cmd used for pinging link devices.
    /// </summary>
    public class PingLinkDeviceCommand : Command
    {
        private uint objectId;
        private ObjectType objectType;

        public PingLinkDeviceCommand(uint objectId, ObjectType objectType)
            :base(new System.Threading.CancellationToken())
        {
            this.objectId = objectId;
            this.objectType = objectType;
        }

        /// <summary>
        /// Packed layout, 6 bytes, machine byte order: object id at 0, type at 4.
        /// </summary>
        public PingLinkDeviceCommand(byte[] data)
            : this(BitConverter.ToUInt32(data, 0), (ObjectType)BitConverter.ToUInt16(data, 4))
        {
        }

        /// <summary>
        /// Gets the operation Id for PingLinkDeviceCommand is 0x0117
        /// </summary>
        /// <returns></returns>
        public override ushort GetOperationId()
        {
            return 0x0117;
        }

        /// <summary>
        /// Decorates the message request payload.
        /// </summary>
        /// <param name="writer">Writer Instance.</param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Generic_NullArgumentText, "writer");
            }

            // Same order as the packed array: the 4-byte id, then the type written as a ushort.
            writer.Write(this.objectId);
            writer.Write((ushort)this.objectType);
        }

        /// <summary>
        /// Default response will be for this command
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public override object UnmarshalResponse(NetworkFramework.CLBuffer buffer)
        {
            // A non-null buffer is an unexpected body and raises the link-device ping error.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.PingLinkDevice_ResponseException);
            }

            return null;
        }
    }
}
