/*
 * Builds an outgoing request that initialises a device, or a whole link, on a processor, using one
 * of the modes in InitializeState. The nine-byte payload written by MarshalPayload matches the
 * offsets the byte-array constructor reads: bytes 0 and 1, a four-byte serial at 2, a two-byte
 * component at 6 and the state at 8. No reply is accepted.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.NetworkFramework;
using System;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    public class DevOrLinkInitializeCommand : Command
    {
        #region Member Variables

        /// <summary>
        /// processorNumber
        /// </summary>
        byte processorNumber;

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
        /// componentNumber
        /// </summary>
        ushort componentNumber;

        /// <summary>
        /// initialize state
        /// </summary>
        InitializeState state;
        #endregion

        #region Constructor

        /// <summary>
        /// DevOrLinkInitializeCommand marshall cTOR
        /// </summary>
        public DevOrLinkInitializeCommand( byte processorNumber, byte linkNumber, uint serialNumberOfDevice, ushort componentNumber, InitializeState state)
            : base()
        {
            this.processorNumber = processorNumber;
            this.linkNumber = linkNumber;
            this.serialNumberOfDevice = serialNumberOfDevice;
            this.componentNumber = componentNumber;
            this.state = state;
        }

        /// <summary>
        /// CTOR to automatically create from a byte array
        /// </summary>
        /// <param name="data"></param>
        public DevOrLinkInitializeCommand(byte[] data) : this(data[0], data[1], BitConverter.ToUInt32(data, 2), BitConverter.ToUInt16(data, 6), (InitializeState)data[8]) { }

        #endregion

        #region Marshall Methods

        /// <summary>
        /// marshals command data for writing to device
        /// </summary>
        /// <param name="writer"></param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.CheckArgument, new Object[] { "writer" });

            // The wire order is processor, link, serial (4 bytes), component (2 bytes) and state
            // (1 byte). The byte-array constructor must use the same order.
            writer.Write((byte)this.processorNumber);
            writer.Write((byte)this.linkNumber);
            writer.Write((uint)this.serialNumberOfDevice);
            writer.Write((ushort)this.componentNumber);
            // The state is cast to one byte, which InitializeAll fits exactly as 255.
            writer.Write((byte)this.state);
        }
        #endregion

        #region Command

        /// <summary>
        /// GetOperationId
        /// </summary>
        /// <returns></returns>
        public override ushort GetOperationId()
        {
            // Fixed id for this command type, distinct from the other commands here.
            return 46;
        }

        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // Any non-null reply buffer raises InvalidReplyException. A null buffer yields null.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.InvalidReplyDevOrLinkInitialize);
            }

            return null;
        }

        #endregion


        /// <summary>
        /// These explicit values are the bytes sent on the wire. No member has the value 2, and
        /// casting a raw byte from the array keeps whatever number that byte holds.
        /// </summary>
        public enum InitializeState
        {
            InitializeNew = 0,
            ResolveDuplicate = 1,
            ActivateReplaced = 3,
            InitializeAll = 255,
            // members named by 007, written here; numbers not in the first commit
            InitializeNewDevices = 256,
            InitializeAllDevices = 257,
            // members named by 047, written here; numbers not in the first commit
            COM_ADDR_CLASS_1 = 258,
            IdleState = 259,
            IntializeAdvanced = 260,
            IntializeBasic = 261,
            Reset = 262,
            BallastAddressingNeeded = 263,
            BallastInitialize = 264
        }
    }
}
