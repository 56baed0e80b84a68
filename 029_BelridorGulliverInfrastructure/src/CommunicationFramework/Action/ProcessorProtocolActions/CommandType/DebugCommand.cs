/*
 * Sends a debug command to a processor. The payload is the debug command type as a UInt16,
 * followed by the raw data buffer passed to the constructor, and replies are not decoded.
 */
using System;

using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    public class DebugCommand : Command
    {
        private Belridor.Gulliver.Infrastructure.DeviceCommandFramework.DebugCommandType debugCommandType;
        private byte[] dataBuffer;

        public DebugCommand(Belridor.Gulliver.Infrastructure.DeviceCommandFramework.DebugCommandType debugCommandType, byte[] dataBuffer)
            : base()
        {
            this.debugCommandType = debugCommandType;
            this.dataBuffer = dataBuffer;
        }

        public override ushort GetOperationId()
        {
            return (UInt16)Command.Operation.Debug;
        }

        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Common_Argument_Must_Not_Be_Null, "writer");
            }
            // Writes the type first and then the caller's bytes unchanged; no length prefix is
            // written for the buffer.
            writer.Write((UInt16)debugCommandType);
            writer.Write(dataBuffer);
        }

        /// <summary>
        /// Ignores the buffer and returns null in every case.
        /// </summary>
        public override object UnmarshalResponse(NetworkFramework.CLBuffer buffer)
        {
            //if debug command is success return response is just null and if its fail return response is a string message.
            return null;
        }
    }
}
