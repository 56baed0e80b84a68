/*
 * Builds an outgoing request that sets the output level of a device component on a processor link.
 * Values come either from explicit arguments or from a ten-byte array laid out as the payload is
 * written. MarshalPayload is the only encoding step, and no reply is accepted.
 */
using System;

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.NetworkFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    public class DeviceSetOutputLevelCommand : Command
    {

        #region - MemberVariables  -
        /// <summary>
        /// processorNumber
        /// </summary>
        byte processorNumber;

        /// <summary>
        /// componentNumber
        /// </summary>
        ushort componentNumber;

        /// <summary>
        /// linkNumber
        /// </summary>
        byte linkNumber;
        
        /// <summary>
        /// serialNumberOfDevice – the serial number of the device. Must be 0xFFFFFFFF 
        /// on QS Link transactions, that is, if the TLV links parameter equals 0…99.
        /// </summary>
        uint serialNumberOfDevice;

        /// <summary>
        /// The desired output level.
        /// </summary>
        ushort outputLevel;

        #endregion - MemberVariables  -

        #region - CTORS -

        /// <summary>
        /// DeviceSetOutputLevelCommand marshall cTOR
        /// </summary>
        /// <param name="processorNumber"></param>
        /// <param name="linkNumber"></param>
        /// <param name="serialNumberOfDevice"></param>
        /// <param name="componentNumber"></param>
        /// <param name="outputLevel"></param>
        public DeviceSetOutputLevelCommand(byte processorNumber, byte linkNumber, uint serialNumberOfDevice, ushort componentNumber, ushort outputLevel)
            : base()
        {
            // The fields are declared in a different order from the wire. Only the write order in
            // MarshalPayload and the offsets in the byte-array constructor define the layout.
            this.processorNumber = processorNumber;
            this.linkNumber = linkNumber;
            this.serialNumberOfDevice = serialNumberOfDevice;
            this.componentNumber = componentNumber;
            this.outputLevel = outputLevel;
        }

        /// <summary>
        /// CTOR to automatically create from a byte array
        /// </summary>
        /// <param name="data"></param>
        public DeviceSetOutputLevelCommand(byte[] data)
            : this(data[0], data[1], BitConverter.ToUInt32(data, 2), BitConverter.ToUInt16(data, 6), BitConverter.ToUInt16(data, 8))
        { }

        #endregion - CTORS -

        #region - Marshall Methods  -

        /// <summary>
        /// marshals command data for writing to device
        /// </summary>
        /// <param name="writer"></param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.CheckArgument, new Object[] { "writer" });

            // The payload is ten bytes: processor at offset 0, link at 1, serial at 2 to 5,
            // component at 6 and 7, and output level at 8 and 9. These match the offsets the
            // byte-array constructor reads with BitConverter.
            writer.Write((byte)this.processorNumber);
            writer.Write((byte)this.linkNumber);
            writer.Write((uint)this.serialNumberOfDevice);
            writer.Write((ushort)this.componentNumber);
            // The level is sent as the full 16-bit value it was given; nothing here clamps or
            // scales it.
            writer.Write((ushort)this.outputLevel);
        }

        #endregion - Marshall Methods  -

        #region - Command Methods  -
        /// <summary>
        /// GetOperationId
        /// </summary>
        /// <returns></returns>
        public override ushort GetOperationId()
        {
            // Fixed id for this command type, distinct from the other commands here.
            return 44;
        }

        /// <summary>
        /// UnmarshalResponse
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // Any non-null reply buffer raises InvalidReplyException. A null buffer yields null.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.InvalidReplyDeviceSetOutputLevel);
            }

            return null;
        }

        #endregion - Command Methods  -
    }
}
