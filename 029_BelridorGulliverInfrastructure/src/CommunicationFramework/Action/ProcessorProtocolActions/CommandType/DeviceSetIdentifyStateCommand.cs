/*
 * Builds an outgoing request that tells a device, or one of its components, on a processor link to
 * start or stop identifying itself. Values come either from explicit arguments or from a raw byte
 * array laid out like the nine-byte payload that MarshalPayload writes. A reply is never accepted:
 * UnmarshalResponse rejects any buffer.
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
    public class DeviceSetIdentifyStateCommand : Command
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
        /// serialNumberOfDevice – the serial number of the device. Must be 0xFFFFFFFF 
        /// on QS Link transactions, that is, if the TLV links parameter equals 0…99.
        /// </summary>
        uint serialNumberOfDevice;

        /// <summary>
        /// componentNumber – the target device component that must identify itself. 
        /// The reserved value 0xFFFF identifies the device itself and all its components.
        /// </summary>
        ushort componentNumber;

        /// <summary>
        ///  The identify action that the device must perform
        /// </summary>
        SetIdentifyState state;

        /// <summary>
        /// Pass DeviceComponentNumber as componentNumber to target the device together with all its
        /// components. Pass LinkSerialNumber as serialNumberOfDevice for link transactions. The
        /// constructor does not check or substitute either value.
        /// </summary>
        public const ushort DeviceComponentNumber = 0xFFFF;
        public const uint   LinkSerialNumber = 0xFFFFFFFF;
        
        #endregion - MemberVariables  -

        #region - CTORS -
         /// <summary>
        /// DeviceSetIdentifyStateCommand marshall cTOR
        /// </summary>
        /// <param name="processorNumber"></param>
        /// <param name="linkNumber"></param>
        /// <param name="serialNumberOfDevice"></param>
        /// <param name="componentNumber"></param>
        /// <param name="state"></param>
        public DeviceSetIdentifyStateCommand(
            byte processorNumber, 
            byte linkNumber, 
            uint serialNumberOfDevice, 
            ushort componentNumber, 
            SetIdentifyState state)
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
        public DeviceSetIdentifyStateCommand(byte[] data)
            : this(data[0], data[1], BitConverter.ToUInt32(data, 2), BitConverter.ToUInt16(data, 6), (SetIdentifyState)data[8])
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

            // The payload is processor at offset 0, link at 1, serial at 2 to 5, component at 6
            // and 7, and state at 8. The byte-array constructor reads these same offsets through
            // BitConverter, which uses the machine's byte order, so the array must be at least
            // nine bytes long.
            writer.Write((byte)this.processorNumber);
            writer.Write((byte)this.linkNumber);
            writer.Write((uint)this.serialNumberOfDevice);
            writer.Write((ushort)this.componentNumber);
            // The enum is cast to one byte, so IdentifyStop goes out as 0 and IdentifyStart as 1.
            writer.Write((byte)this.state);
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
            return 40;
        }

        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // Any non-null reply buffer raises InvalidReplyException. Only a null buffer is
            // accepted, and it yields null.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.InvalidReplyDeviceSetIdentifyState);
            }

            return null;
        }

        #endregion - Command CTORS   -

        /// <summary>
        /// Identify State enum
        /// </summary>
        public enum SetIdentifyState
        { 
            /// <summary>
            /// The values are implicit: IdentifyStop is 0 and IdentifyStart is 1. Casting a byte
            /// outside this range still produces an enum value that carries the raw number.
            /// </summary>
            IdentifyStop,
            IdentifyStart,
            // members named by 007, written here; numbers not in the first commit
            On,
            Off,
            Identifying,
            NotIdentifying
        }
    }
}
