/*
 * Builds the request that assigns a new component number to a device, identified by processor,
 * link, serial number and device class. The fields come from the full constructor or from a
 * 14-byte array laid out in the same order MarshalPayload writes them. The command expects no
 * reply.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.NetworkFramework;
using System;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    public class DeviceAssignComponentAddressCommand : Command
    {
        /// <summary>
        /// Equal to UInt16.MaxValue; it is a public constant and is not used inside this class.
        /// </summary>
        public const UInt16 UnaddressedComponentNumber = 65535;
        private Byte processorNumber;
        private UInt16 currentComponentNumber;
        private UInt32 deviceClass;
        private Byte linkNumber;
        private UInt16 newComponentNumber;
        private UInt32 serialNumberOfDevice;

        public DeviceAssignComponentAddressCommand(Byte processorNumber, Byte linkNumber, UInt32 serialNumberOfDevice, UInt32 deviceClass, UInt16 currentComponentNumber, UInt16 newComponentNumber)
            : base()
        {
            this.processorNumber = processorNumber;
            this.linkNumber = linkNumber;
            this.serialNumberOfDevice = serialNumberOfDevice;
            this.deviceClass = deviceClass;
            this.currentComponentNumber = currentComponentNumber;
            this.newComponentNumber = newComponentNumber;
        }
        /// <summary>
        /// Byte 0 is the processor, byte 1 the link, bytes 2–5 the serial, bytes 6–9 the device
        /// class, bytes 10–11 the current component and bytes 12–13 the new one. Multi-byte values
        /// are read in the machine's byte order, and an array shorter than 14 bytes throws.
        /// </summary>
        public DeviceAssignComponentAddressCommand(Byte[] data) : this(data[0], data[1], BitConverter.ToUInt32(data, 2), BitConverter.ToUInt32(data, 6), BitConverter.ToUInt16(data, 10), BitConverter.ToUInt16(data, 12))
        {
        }

        public override ushort GetOperationId()
        {
            return (UInt16)Command.Operation.DeviceAssignComponentAddress;
        }

        /// <summary>
        /// Marshal all the data provide processor, link, class and component
        /// </summary>
        /// <param name="writer"></param>
        /// <returns></returns>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Common_Argument_Must_Not_Be_Null, "writer");
            }
            // The write order is fixed and matches the byte-array layout: processor, link, serial,
            // class, current component, new component.
            writer.Write(processorNumber);
            writer.Write(linkNumber);
            writer.Write(serialNumberOfDevice);
            writer.Write(deviceClass);
            writer.Write(currentComponentNumber);
            writer.Write(newComponentNumber);
        }
        /// <summary>
        /// Extracts the response for the command from the buffer.
        /// Expecting null as response
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // Any buffer is treated as an unexpected reply; only null returns null.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.Device_Assign_Component_Address_Received_Unexpected_Response_Type);
            }
            return null;
        }
    }

}
