/*
 * Builds the request that assigns a link address and an interface address to a device, identified
 * by processor, link, serial number and device class. The fields come from the full constructor or
 * from a 12-byte array laid out in the same order MarshalPayload writes them. The command expects
 * no reply.
 */
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.NetworkFramework;

using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    public class DeviceAssignLinkAddressCommand : Command
    {
        /// <summary>
        /// Both constants equal Byte.MaxValue; they are public and are not used inside this class.
        /// </summary>
        public const Byte UnaddressedLinkAddress =255; // 0xff
        public const Byte UnaddressedInterfaceAddress = 255;// 0xff

        private Byte processorNumber;
        private UInt32 deviceClass;	
        private Byte linkAddress;
        private Byte linkNumber;
        private UInt32 serialNumberOfDevice;
        private Byte interfaceAddress;

        public DeviceAssignLinkAddressCommand(Byte processorNumber, Byte linkNumber, UInt32 serialNumberOfDevice, UInt32 deviceClass, Byte linkAddress, Byte interfaceAddress)
            : base()
        {
            this.processorNumber = processorNumber;
            this.linkNumber = linkNumber;
            this.serialNumberOfDevice = serialNumberOfDevice;
            this.deviceClass = deviceClass;
            this.linkAddress = linkAddress;
            this.interfaceAddress = interfaceAddress;
        }
        /// <summary>
        /// Byte 0 is the processor, byte 1 the link, bytes 2–5 the serial, bytes 6–9 the device
        /// class, byte 10 the link address and byte 11 the interface address. An array shorter than
        /// 12 bytes throws.
        /// </summary>
        public DeviceAssignLinkAddressCommand(Byte[] data) :this(data[0], data[1], BitConverter.ToUInt32(data, 2), BitConverter.ToUInt32(data, 6), data[10], data[11])
        {
        }

        public override ushort GetOperationId()
        {
            return (UInt16)Command.Operation.DeviceAssignLinkAddress;
        }

        /// <summary>
        /// marshal all the data provided processor, link, class and component
        /// </summary>
        /// <param name="writer"></param>
        /// <returns></returns>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Common_Argument_Must_Not_Be_Null, "writer");
            }
            // The write order is fixed and matches the byte-array layout, with the two one-byte
            // addresses last.
            writer.Write(processorNumber);
            writer.Write(linkNumber);
            writer.Write(serialNumberOfDevice);
            writer.Write(deviceClass);
            writer.Write(linkAddress);
            writer.Write(interfaceAddress);
        }

        /// <summary>
        /// Extracts the response for the command from the buffer.
        /// Expect null for this request.
        /// </summary>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // Any buffer is treated as an unexpected reply; only null returns null.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.Device_Assign_Link_Address_Received_Unexpected_Response_Type);
            }
            return null;
        }
    }
}
