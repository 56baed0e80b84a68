/*
 * Builds an outgoing request for the present status of a device or a link, described by a starting
 * component and a bitmap size. The constants hold the values used for link transactions. The
 * byte-array constructor reads a ten-byte layout that matches MarshalPayload, and no reply is
 * accepted.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.NetworkFramework;
using System;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    public class DevOrLinkRequestPresentStatusCommand : Command
    {
        #region - MemberVariables  -

        /// <summary>
        /// processorNumber
        /// </summary>
        byte processorNumber;

        /// <summary>
        /// linkNumber
        /// </summary>
        byte linkNumber;

        /// <summary>
        /// serialNumberOfDevice – the serial number of the device. Must be 0x0 
        /// on QS Link transactions, that is, if the TLV links parameter equals 0…99.
        /// </summary>
        uint serialNumberOfDevice;

        /// <summary>
        /// startingComponentNumber must be 0 for QS
        /// </summary>
        ushort startingComponentNumber;

        /// <summary>
        /// bitmapSize must be 99 for QS
        /// </summary>
        ushort bitmapSize;

        /// <summary>
        /// Callers pass these three constants together for a link request: serial 0, starting
        /// component 0 and a bitmap size of 99. The constructor does not enforce them. Unlike the
        /// identify and output-level commands, which use 0xFFFFFFFF, this command's link serial
        /// number is 0.
        /// </summary>
        public const uint LinkSerialNumber = 0x0;
        public const ushort StartingComponentNumber = 0x0;
        public const ushort QSLinkBitmapSize = 99;
        #endregion - MemberVariables  -

        #region - CTORS -

        /// <summary>
        /// DevOrLinkRequestPresentStatusCommand marshall cTOR
        /// </summary>
        /// <param name="processorNumber"></param>
        /// <param name="linkNumber"></param>
        /// <param name="serialNumberOfDevice"></param>
        /// <param name="startingComponentNumber"></param>
        /// <param name="bitmapSize"></param>
        public DevOrLinkRequestPresentStatusCommand(byte processorNumber, byte linkNumber, uint serialNumberOfDevice, ushort startingComponentNumber, ushort bitmapSize)
            : base()
        {
            this.processorNumber = processorNumber;
            this.linkNumber = linkNumber;
            this.serialNumberOfDevice = serialNumberOfDevice;
            this.startingComponentNumber = startingComponentNumber;
            this.bitmapSize = bitmapSize;            
        }

        /// <summary>
        /// CTOR to automatically create from a byte array
        /// </summary>
        /// <param name="data"></param>
        public DevOrLinkRequestPresentStatusCommand(byte[] data)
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

            // The payload is processor at offset 0, link at 1, serial at 2 to 5, starting
            // component at 6 and 7, and bitmap size at 8 and 9. These are the same offsets the
            // byte-array constructor reads.
            writer.Write((byte)this.processorNumber);
            writer.Write((byte)this.linkNumber);
            writer.Write((uint)this.serialNumberOfDevice);
            writer.Write((ushort)this.startingComponentNumber);
            // The bitmap size is a 16-bit count. It is written as given, and nothing here ties it
            // to the starting component.
            writer.Write((ushort)this.bitmapSize);
        }

        #endregion - Marshall Methods  -

        #region - Command CTORS  -
        /// <summary>
        /// GetOperationId
        /// </summary>
        /// <returns></returns>
        public override ushort GetOperationId()
        {
            // Fixed id for this command type, distinct from the other commands here.
            return 37;
        }

        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // Any non-null reply buffer raises InvalidReplyException. A null buffer yields null.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.InvalidReplyDevOrLinkRequestPresentStatus);
            }

            return null;
        }

        #endregion - Command CTORS   -
    }
}
