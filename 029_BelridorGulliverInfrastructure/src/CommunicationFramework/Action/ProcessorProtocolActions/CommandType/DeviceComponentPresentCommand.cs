/*
 * Carries a device-presence report for one link of a processor. The report holds a serial number,
 * a starting component number and two bitmaps, one for components present and one for components
 * addressed. MarshalPayload writes the fields in wire order, and UnmarshalData reads the same
 * layout into an IncomingCommandValue of type DevicePresence, using the bitmap size in bits to
 * work out how many bytes each bitmap takes. No reply is expected.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.NetworkFramework;
using System;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    public class DeviceComponentPresentCommand : Command
    {
        /// <summary>
        /// Divisor used to turn the bitmap size from bits into the byte count of each bitmap.
        /// </summary>
        private const Int32 bitsPerByte = 8;
        private Byte processorNumber;
        private UInt16 startingComponentNumber;
        /// <summary>
        /// The bitmap length is counted in bits, not bytes.
        /// </summary>
        private UInt16 bitmapSize;
        private Byte[] componentsAddressed;
        private Byte[] componentsPresent;
        private Byte linkNumber;
        private UInt32 serialNumber;

        /// <summary>
        /// Used on the decode path, where UnmarshalData reads straight into the returned value and
        /// leaves every field at its default.
        /// </summary>
        public DeviceComponentPresentCommand() : base()
        {
        }

        public DeviceComponentPresentCommand(Byte processorNumber, Byte linkNumber, UInt32 serialNumber, UInt16 startingComponentNumber, UInt16 bitmapSize, Byte[] componentsPresent, Byte[] componentsAddressed)
            : base()
        {
            this.processorNumber = processorNumber;
            this.linkNumber = linkNumber;
            this.serialNumber = serialNumber;
            this.startingComponentNumber = startingComponentNumber;
            this.bitmapSize = bitmapSize;
            this.componentsPresent = componentsPresent;
            this.componentsAddressed = componentsAddressed;
        }

        public override ushort GetOperationId()
        {
            return (UInt16)Command.Operation.DeviceComponentPresent;
        }

        /// <summary>
        /// Marshal all the devices present in the link of a processor.
        /// </summary>
        /// <param name="writer"></param>
        /// <returns></returns>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Common_Argument_Must_Not_Be_Null, "writer");
            }
            writer.Write(processorNumber);
            writer.Write(linkNumber);
            writer.Write(serialNumber);
            writer.Write(startingComponentNumber);
            // bitmapSize is written before the arrays, so a reader can work out their length from
            // it.
            writer.Write(bitmapSize);
            // Both arrays are written as given, with no length prefix. The present bitmap comes
            // before the addressed one, the order UnmarshalData reads them back.
            writer.Write(componentsPresent);
            writer.Write(componentsAddressed);
        }


        /// <summary>
        /// Major function of the command
        /// </summary>
        /// <param name="messageHeader"></param>
        /// <param name="reader"></param>
        /// <returns></returns>
        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            IncomingCommandIdentifier identifier = new IncomingCommandIdentifier(IncomingCommandType.DeviceComponentPresent, messageHeader);            
            IncomingCommandValue value = new IncomingCommandValue(identifier);           

            #region read all the bytes present from the processor response
            value.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.ProcessorNumber, reader.ReadByte());
            value.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.LinkNumber, reader.ReadByte());
            value.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.SerialNumberOfDevice, reader.ReadUInt32());
            // The starting component number of the bitmaps is stored under the ComponentNumber
            // parameter.
            UInt16 componentNumber = reader.ReadUInt16();
            value.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.ComponentNumber, componentNumber);
            UInt16 bitmapsize = reader.ReadUInt16();
            value.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.BitmapSize, bitmapsize);
            // Rounded up to whole bytes: 64 bits gives 8 bytes per bitmap, while 20 bits gives 3
            // bytes.
            Int32 bytesToRead = (bitmapsize + bitsPerByte - 1)/bitsPerByte;
            value.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.ComponentsPresent, reader.ReadBytes(bytesToRead));
            // Both bitmaps use the same byte count and are read back to back, the present bitmap
            // first.
            value.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.ComponentsAddressed, reader.ReadBytes(bytesToRead));
            #endregion

            return value;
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
                throw new InvalidReplyException(I18NStringKey.Device_Component_Present_Received_Unexpected_Response_Type);
            }
            return null;
        }
    }
}
