/*
 * Asks the processor to step through or stop shade identification on one interface address. The
 * target is a processor number, a link number and an interface address, each one byte, followed by
 * an action byte for next, previous or stop. The constructors take these either as separate values
 * or as a 4-byte array. The direct reply must be empty.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    public class ShadeIdentifyOnInterfaceAddressCommand : Command
    {
        private byte processorNumber;
        private byte linkNumber;
        private byte interfaceAddress;
        private ShadeIdentifyCommandType commandType;

        /// <summary>
        /// Next is 0, Previous is 1 and Stop is 2; the value is sent as a single byte.
        /// </summary>
        public enum ShadeIdentifyCommandType : int
        {
            Next = 00, Previous, Stop,
            // members named by 007, written here; numbers not in the first commit
            ShadeIdentifyOn = 3,
            ShadeIdentifyPrevious = 4,
            ShadeIdentifyOff = 5
        }
        
        public ShadeIdentifyOnInterfaceAddressCommand(byte processorNumber, byte linkNumber,
            byte interfaceAddress, ShadeIdentifyCommandType commandType) : base()
        {
            this.processorNumber = processorNumber;
            this.linkNumber = linkNumber;
            this.interfaceAddress = interfaceAddress;
            this.commandType = commandType;
        }

        /// <summary>
        /// Reads only bytes 0–3, so an array shorter than four bytes throws. Byte 3 is cast with no
        /// range check, so a value such as 7 is stored and later sent unchanged.
        /// </summary>
        public ShadeIdentifyOnInterfaceAddressCommand(byte[] data) : this(data[0], data[1], data[2], (ShadeIdentifyCommandType)data[3])
        {}
        
        #region Command Members

        public override ushort GetOperationId()
        {
            return 0x140;
        }

        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
            {
                throw new ExceptionFramework.BelridorInvalidArgumentException(I18N.I18NStringKey.ParameterMayNotBeEitherNullOrEmpty, "writer");
            }
            
            // Written in the same order the byte-array constructor reads, so the 4-byte payload
            // matches the first four input bytes.
            writer.Write(processorNumber);
            writer.Write(linkNumber);
            writer.Write(interfaceAddress);
            writer.Write((byte)this.commandType);
        }

        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // Any reply body is rejected; success is an empty reply.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.ShadeIdentifyInvalidResponse);
            }
            return null;
        }

        #endregion
    }
}
