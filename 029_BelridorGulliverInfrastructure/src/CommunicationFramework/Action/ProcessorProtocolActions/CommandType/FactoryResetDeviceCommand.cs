/*
 * Builds the factory-reset request (operation 0x011C) for one device, addressed by processor
 * number, link number, serial number and component number. The fields come either from typed
 * arguments or from a packed byte array, and MarshalPayload writes them in a fixed order. The
 * processor must answer with no body.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// implementation of factory reset devie IPC
    /// </summary>
    public class FactoryResetDeviceCommand : Command
    {
        private byte processorNumber;
        private ushort componentNumber;
        private byte linkNumber;
        private uint serialNumberOfDevice;


        public FactoryResetDeviceCommand(byte processorNumber, byte linkNumber, uint serialNumberOfDevice, ushort componentNumber)
            : base(new System.Threading.CancellationToken())
        {
            this.processorNumber = processorNumber;
            this.linkNumber = linkNumber;
            this.serialNumberOfDevice = serialNumberOfDevice;
            this.componentNumber = componentNumber;
        }

        /// <summary>
        /// Packed layout, 8 bytes, decoded with BitConverter in machine byte order: processor at 0,
        /// link at 1, serial as 4 bytes at 2, component as 2 bytes at 6. A shorter array throws
        /// before the command is built.
        /// </summary>
        public FactoryResetDeviceCommand(byte[] data)
            : this(data[0], data[1], BitConverter.ToUInt32(data, 2), BitConverter.ToUInt16(data, 6))
        {
        }

        /// <summary>
        /// Gets the operation Id for FactoryResetDevice is 0x011C
        /// </summary>
        /// <returns></returns>
        public override ushort GetOperationId()
        {
            return 0x011C;
        }

        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Generic_NullArgumentText, "writer");
            }

            // The wire order matches the packed array: processor, link, serial, then component;
            // reordering these writes changes the message.
            writer.Write(processorNumber);
            writer.Write(linkNumber);
            writer.Write(serialNumberOfDevice);
            writer.Write(componentNumber);
        }

        /// <summary>
        /// Default response will be for this command
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public override object UnmarshalResponse(NetworkFramework.CLBuffer buffer)
        {
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.Generic_InvalidArgument_FactoryReset);
            }

            return null;
        }
    }
}
