/*
 * Sends a caller-supplied firmware byte block to the processor as a single command. The bytes are
 * written unchanged, and any reply is ignored.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// Class responsible for Marshalling up and Unmarshalling the Update Family HexImage Firmware Command.
    /// </summary>
    public class UpdateDeviceFirmwareCommand : Command
    {
        /// <summary>
        /// Data to be sent with the command
        /// </summary>
        private byte[] data;

        /// <summary>
        /// Parameterized Constructor
        /// </summary>
        public UpdateDeviceFirmwareCommand(byte[] data)
            : base()
        {
            // Stores the array reference, so the bytes are read from the caller's array at marshal
            // time.
            this.data = data;
        }

        /// <summary>
        /// Operation Id
        /// </summary>
        public override ushort GetOperationId()
        {
            return 0x110;
        }
		 
        /// <summary>
        /// Marshal
        /// </summary>
        /// <param name="writer"></param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            // A null writer is rejected before any bytes are written.
            if (writer == null)
            {
                throw new BelridorInvalidArgumentException(I18N.I18NStringKey.ParameterMayNotBeEitherNullOrEmpty, "writer");
            }            
            // Writes the data raw; any chunking or header belongs to the caller's array.
            writer.Write(data);
        }

        /// <summary>
        /// Unmarshal
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // Any reply, empty or not, yields null and raises no error.
            return null;
        }     
    }
}
